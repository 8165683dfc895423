/*
 * Keeps a date as text in a box and toggles a server-side calendar whose selection is written back
 * into that box in DateFormat. The string flags take "Y" or "N". TodayDate formats with the
 * DateFormat that is in force when it is set, so a custom format must already be in place by then.
 */
using System;
using System.Globalization;
using System.Web.UI;

/// <summary>A date box with a calendar button.</summary>
public partial class UserControls_DateTimePickerUC : UserControl
{
    #region Properties
    public string TextClass
    {
        set { txtDate.CssClass = value; }
    }

    public string TdClass
    {
        set { tdDate.Attributes["class"] = value; }
    }

    /// <summary>"N": letters can't be typed into the box.</summary>
    public string AlphaAllowed
    {
        set
        {
            if (value == "N")
            {
                // The check runs in the browser on each key press and tests the typed character
                // against a-z, ignoring case.
                txtDate.Attributes["onkeypress"] = "return !/[a-z]/i.test(String.fromCharCode(event.which || event.keyCode));";
            }
        }
    }

    public string Enabled
    {
        // Any value other than "Y", null included, disables both the box and the button.
        set { txtDate.Enabled = btnCalendar.Enabled = (value == "Y"); }
    }

    private string sDateFormat = "dd-MM-yyyy";

    public string DateFormat
    {
        get { return sDateFormat; }
        set { sDateFormat = value; }
    }

    /// <summary>"Y": today's date when the box is empty.</summary>
    public string TodayDate
    {
        set
        {
            // A date already in the box, such as one restored on postback, is kept.
            if (value == "Y" && txtDate.Text == string.Empty)
            {
                // The invariant culture keeps the digits and separators of DateFormat the same
                // whatever the server culture is.
                txtDate.Text = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>"Y": the box can't be typed into, while a picked date still posts back.</summary>
    public string ReadOnly
    {
        set
        {
            if (value == "Y")
            {
                // This is an HTML attribute rather than TextBox.ReadOnly, because TextBox.ReadOnly
                // would make the server discard the box's posted text.
                txtDate.Attributes["readonly"] = "readonly";
            }
        }
    }

    public short TabIndexCalendar
    {
        set { btnCalendar.TabIndex = value; }
    }

    public string Text
    {
        get { return txtDate.Text.Trim(); }
    }
    #endregion

    #region Calendar
    protected void btnCalendar_Click(object sender, EventArgs e)
    {
        // Each click flips the calendar between shown and hidden.
        calDate.Visible = !calDate.Visible;
    }

    protected void calDate_SelectionChanged(object sender, EventArgs e)
    {
        // Hiding the calendar once a date is picked means the next button click shows it again.
        txtDate.Text = calDate.SelectedDate.ToString(DateFormat, CultureInfo.InvariantCulture);
        calDate.Visible = false;
    }
    #endregion
}
