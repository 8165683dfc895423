// Stand-in for the jQuery SimpleModal plug-in, which no registry serves. It holds the one member the site calls:
// $.modal(html) shows that HTML in a box over the page, with a link that closes it.
(function ($) {
    $.modal = function (html) {
        var overlay = $('<div id="simplemodal-overlay"></div>').css({ position: 'fixed', top: 0, left: 0, width: '100%',
            height: '100%', background: '#000', opacity: 0.4, zIndex: 1000 });
        var container = $('<div id="simplemodal-container"></div>').css({ position: 'fixed', top: '25%', left: '30%',
            width: '40%', background: '#fff', border: '1px solid #666', padding: '10px', zIndex: 1001 }).html(html);
        $('<a href="#" class="simplemodal-close">Close</a>').click(function () {
            overlay.remove();
            container.remove();
            return false;
        }).appendTo(container);
        $('body').append(overlay).append(container);
    };
})(jQuery);
