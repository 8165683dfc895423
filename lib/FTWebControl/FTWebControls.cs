using System.Web.UI.WebControls;

namespace FTWebControl
{
    /// <summary>Literal of the site's control library.</summary>
    public class FTWebLiteral : Literal
    {
    }

    /// <summary>Label of the site's control library.</summary>
    public class FTWebLabel : Label
    {
    }

    /// <summary>Button of the site's control library.</summary>
    public class FTWebButton : Button
    {
    }
}
