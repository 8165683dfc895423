// Functions shared by the site's pages.

// The server writes a bool as 'True' or 'False'.
function IsAdminUser(value) {
    return value == 'True';
}

// Gives the window the page's title.
function HidePopUpHeader(title, loginThroughOdin) {
    document.title = title;
}
