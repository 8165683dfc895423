// Prints the contents of the given div from a new window, and returns false so that the page doesn't post.
function Print(divId) {
    var win = window.open('', 'Print', 'width=900,height=600,scrollbars=yes');
    win.document.write('<html><head><title>' + document.title + '</title></head><body>'
        + document.getElementById(divId).innerHTML + '</body></html>');
    win.document.close();
    win.focus();
    win.print();
    return false;
}
