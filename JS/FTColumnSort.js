// A click on a header of the grid sorts its data rows by that column, as numbers when every cell of it holds one,
// else as text; a second click on the same header reverses the order.
function AssignColumnSorting(gridId) {
    $('#' + gridId + ' th').each(function (index) {
        $(this).css('cursor', 'pointer').click(function () {
            var ascending = !$(this).data('ascending');
            $(this).data('ascending', ascending);
            var grid = $('#' + gridId);
            var rows = grid.find('tr.grdRows, tr.grdAltRows').get();
            var texts = $.map(rows, function (row) { return $.trim($(row).children('td').eq(index).text()); });
            var numeric = $.grep(texts, function (text) { return text == '' || isNaN(Number(text.replace(/,/g, ''))); }).length == 0;
            var key = function (row) {
                var text = $.trim($(row).children('td').eq(index).text());
                return numeric ? Number(text.replace(/,/g, '')) : text.toLowerCase();
            };
            rows.sort(function (a, b) {
                var x = key(a), y = key(b);
                return (x < y ? -1 : x > y ? 1 : 0) * (ascending ? 1 : -1);
            });
            var pager = grid.find('tr.grdPager');
            $.each(rows, function (i, row) {
                if (pager.length > 0) {
                    $(row).insertBefore(pager);
                } else {
                    grid.children('tbody').append(row);
                }
            });
        });
    });
}
