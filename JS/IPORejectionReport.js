// Client side of the Modification & Cancellation Report.

// Submit's check: the From date may not be after the To date, and an admin who chose Client must give a client id.
function ModificationReport() {
    var from = $('#txtStartDate_txtDate').val().split('-');
    var to = $('#txtEndDate_txtDate').val().split('-');
    if (new Date(from[2], from[1] - 1, from[0]) > new Date(to[2], to[1] - 1, to[0])) {
        alert('From date cannot be greater than end date');
        return false;
    }
    if (bAdminUser && $('#rblClient_1').is(':checked') && $.trim($('#ClientIdSearchUC_txtClientId').val()) == '') {
        alert('Please enter ClientId');
        return false;
    }
    return true;
}

// Shows the sub-broker id and code when Sub Broker is chosen, hides them for All.
function fnShowClientID() {
    var display = $('#ddlSubBroker').val() == '2' ? 'block' : 'none';
    $('#lblSubBroker, #txtSubBroker, #lblSubBrokerCode, #txtSubBrokerCode').css('display', display);
}

// A walk-in client has no sub-broker id.
function WalkinClientChanged() {
    $('#txtSubBroker').attr('disabled', $('#chkManual').is(':checked'));
}

// The client search inputs are enabled for '1' (Client) and disabled for '0' (All).
function ClientSelectionChanged(value) {
    $('#ClientIdSearchUC_ddlGroupId, #ClientIdSearchUC_txtClientId').attr('disabled', value != '1');
}
