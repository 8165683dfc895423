-- Tables of the IPO bidding site that the Modification & Cancellation Report reads, with their reference rows.
-- Prices and amounts are kept in paise; client and user statuses hold FT.IPOBL.ClientStatus numbers.
CREATE TABLE exchange (nexchangeid int PRIMARY KEY, sexchangename varchar(10) NOT NULL);
CREATE TABLE bidstatus (nid serial PRIMARY KEY, sbidstatuscode varchar(5) NOT NULL UNIQUE, sbidstatus varchar(40) NOT NULL);
CREATE TABLE messages (smsgcode varchar(10) PRIMARY KEY, smsgtext varchar(200) NOT NULL);
CREATE TABLE users (suserid varchar(20) PRIMARY KEY, sgroupid varchar(20) NOT NULL,
    badmin boolean NOT NULL DEFAULT false, nstatus int NOT NULL DEFAULT 1);
CREATE TABLE userrights (suserid varchar(20) NOT NULL REFERENCES users, nmenuid int NOT NULL, PRIMARY KEY (suserid, nmenuid));
CREATE TABLE ipo (sipocode varchar(20) PRIMARY KEY, noffertype int NOT NULL, dtenddate timestamp NOT NULL,
    dtconfiguretime time, saddsubtract varchar(1));
CREATE TABLE clients (sgroupid varchar(20) NOT NULL, sclientid varchar(20) NOT NULL, sclientname varchar(60) NOT NULL,
    nstatus int NOT NULL DEFAULT 1, sbrokercode varchar(20), ssubbrokerid varchar(15), ssubbrokercode varchar(20),
    sdpid varchar(20), sbeneficiaryid varchar(20), PRIMARY KEY (sgroupid, sclientid));
CREATE TABLE bids (napplicationno serial PRIMARY KEY, sipocode varchar(20) NOT NULL REFERENCES ipo,
    nexchangeid int NOT NULL, dtbiddate timestamp NOT NULL DEFAULT now(), nquantity int NOT NULL, nprice bigint NOT NULL,
    nbestbidamount bigint NOT NULL, nmarginamount bigint NOT NULL, npaymentmode int NOT NULL, nbidno int,
    sbidstatus varchar(5) NOT NULL, sbidid varchar(30), nrevisionno int NOT NULL DEFAULT 0,
    sgroupid varchar(20) NOT NULL, sclientid varchar(20) NOT NULL, senteredby varchar(20),
    sbidexportflag varchar(1) NOT NULL DEFAULT 'N', sbidconfirmflag varchar(1) NOT NULL DEFAULT 'N',
    nbidmodifyflag int NOT NULL DEFAULT 0, bmanual boolean NOT NULL DEFAULT false, sbankname varchar(60),
    sasbabranchname varchar(60), scitydesc varchar(60), sasbaaccountnumber varchar(30),
    FOREIGN KEY (sgroupid, sclientid) REFERENCES clients);

INSERT INTO exchange VALUES (1, 'NSE'), (2, 'BSE'), (3, 'MSE');
INSERT INTO bidstatus (sbidstatuscode, sbidstatus) VALUES ('N', 'New'), ('M', 'Modified'), ('C', 'Cancelled'),
    ('RR', 'Revision Request'), ('CR', 'Cancellation Request'), ('UC', 'User Cancelled'), ('AC', 'Admin Cancelled'),
    ('EC', 'Exchange Cancelled'), ('PIR', 'Post Issues Rejection'), ('PIM', 'PI Modified'), ('PIMR', 'PI Modification Request');
INSERT INTO messages VALUES ('WA287', 'The client id does not belong to the selected group id');
