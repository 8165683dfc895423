-- Sample data: IPOs of each offer type, clients in two groups, an admin and an investor, bids around today.
INSERT INTO users VALUES ('admin', 'ADMIN', true, 1), ('C1001', 'G1', false, 1);
INSERT INTO userrights VALUES ('admin', 301);
INSERT INTO ipo VALUES ('ALPHAIPO', 1, CURRENT_DATE + 5, '15:30', '-'), ('BETAIPO', 1, CURRENT_DATE - 3, NULL, NULL),
    ('GAMMAFPO', 2, CURRENT_DATE + 3, '17:00', '+'), ('DELTAFPO', 2, CURRENT_DATE + 10, NULL, NULL),
    ('EPSOFS', 3, CURRENT_DATE + 1, NULL, NULL), ('ZETAOFS', 3, CURRENT_DATE + 2, NULL, NULL);
INSERT INTO clients VALUES ('G1', 'C1001', 'Asha Rao', 1, 'BRK1', 'SB01', 'SBC01', 'IN300001', '10000001'),
    ('G1', 'C1002', 'Vikram Shah', 2, 'BRK1', 'SB02', 'SBC02', 'IN300002', '10000002'),
    ('G2', 'C2001', 'Meera Iyer', 1, 'BRK2', 'SB01', 'SBC01', 'IN300003', '10000003'),
    ('G2', 'C2002', 'Rahul Das', 3, 'BRK2', NULL, NULL, 'IN300004', '10000004');
INSERT INTO bids (sipocode, nexchangeid, dtbiddate, nquantity, nprice, nbestbidamount, nmarginamount, npaymentmode, nbidno,
    sbidstatus, sbidid, nrevisionno, sgroupid, sclientid, senteredby, sbidexportflag, sbidconfirmflag, bmanual,
    sbankname, sasbabranchname, scitydesc, sasbaaccountnumber) VALUES
 ('ALPHAIPO', 1, CURRENT_DATE + time '09:10', 100, 12050, 1205000, 1205000, 1, 1, 'M', 'CNF001', 1, 'G1', 'C1001', 'C1001', 'N', 'N', false, NULL, NULL, NULL, NULL),
 ('ALPHAIPO', 2, CURRENT_DATE + time '09:40', 50, 12100, 605000, 605000, 3, 2, 'C', 'CNF002', 1, 'G1', 'C1002', 'admin', 'Y', 'Y', false, 'State Bank', 'Fort', 'Mumbai', '00112233'),
 ('GAMMAFPO', 1, CURRENT_DATE + time '10:05', 200, 45000, 9000000, 4500000, 2, 3, 'M', 'CNF003', 2, 'G2', 'C2001', 'admin', 'Y', 'Y', true, NULL, NULL, NULL, NULL),
 ('EPSOFS', 3, CURRENT_DATE + time '10:30', 30, 99000, 2970000, 2970000, 3, 4, 'M', 'CNF004', 1, 'G2', 'C2002', 'C2002', 'N', 'N', false, 'Union Bank', 'Andheri', 'Mumbai', '44556677'),
 ('DELTAFPO', 0, CURRENT_DATE + time '11:00', 10, 30000, 300000, 300000, 1, 5, 'AC', 'CNF005', 0, 'G1', 'C1001', 'admin', 'N', 'N', false, NULL, NULL, NULL, NULL),
 ('ALPHAIPO', 1, CURRENT_DATE - 1 + time '12:00', 75, 12000, 900000, 900000, 1, 6, 'M', 'CNF006', 1, 'G1', 'C1001', 'C1001', 'N', 'N', false, NULL, NULL, NULL, NULL),
 ('BETAIPO', 2, CURRENT_DATE - 1 + time '13:00', 40, 8000, 320000, 320000, 3, 7, 'PIMR', 'CNF007', 1, 'G2', 'C2001', 'admin', 'N', 'N', false, 'Canara Bank', 'Ring Road', 'Delhi', '88990011'),
 ('BETAIPO', 1, CURRENT_DATE - 2 + time '09:00', 60, 8100, 486000, 486000, 2, 8, 'UC', 'CNF008', 0, 'G1', 'C1002', 'C1002', 'N', 'N', false, NULL, NULL, NULL, NULL),
 ('GAMMAFPO', 2, CURRENT_DATE - 2 + time '14:00', 120, 44000, 5280000, 5280000, 1, 9, 'RR', 'CNF009', 3, 'G2', 'C2001', 'admin', 'Y', 'N', true, NULL, NULL, NULL, NULL),
 ('ZETAOFS', 1, CURRENT_DATE - 3 + time '10:00', 15, 150000, 2250000, 2250000, 3, 10, 'M', 'CNF010', 1, 'G1', 'C1001', 'C1001', 'N', 'N', false, 'HDFC Bank', 'MG Road', 'Pune', '22334455'),
 ('ALPHAIPO', 3, CURRENT_DATE - 3 + time '15:00', 90, 12200, 1098000, 1098000, 1, 11, 'EC', 'CNF011', 1, 'G2', 'C2002', 'admin', 'Y', 'Y', false, NULL, NULL, NULL, NULL),
 ('DELTAFPO', 1, CURRENT_DATE - 4 + time '11:30', 25, 31000, 775000, 775000, 2, 12, 'CR', 'CNF012', 1, 'G1', 'C1001', 'C1001', 'N', 'N', false, NULL, NULL, NULL, NULL),
 ('BETAIPO', 1, CURRENT_DATE - 5 + time '16:00', 80, 8200, 656000, 656000, 1, 13, 'PIM', 'CNF013', 2, 'G1', 'C1002', 'admin', 'Y', 'Y', false, NULL, NULL, NULL, NULL),
 ('GAMMAFPO', 1, CURRENT_DATE - 5 + time '09:20', 150, 45500, 6825000, 6825000, 3, 14, 'C', 'CNF014', 1, 'G2', 'C2001', 'C2001', 'N', 'N', false, 'Axis Bank', 'Park Street', 'Kolkata', '66778899'),
 ('ALPHAIPO', 2, CURRENT_DATE - 6 + time '10:45', 35, 12300, 430500, 430500, 1, 15, 'M', 'CNF015', 2, 'G1', 'C1001', 'C1001', 'N', 'N', false, NULL, NULL, NULL, NULL);
