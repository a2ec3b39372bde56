/*
 * Builds a fixed-size modal prompt in code, with a label, a text box and OK and Cancel buttons
 * whose DialogResult values close the form when it is shown with ShowDialog. The caller checks the
 * dialog result, reads DefaultValue and then disposes the form.
 */
using System;
using System.Windows.Forms;

namespace ABECostMapper
{
    /// <summary>
    /// Asks for one line of text. DefaultValue holds the text shown at the start and, after OK,
    /// the text entered.
    /// </summary>
    public class FrmInput : Form
    {
        private TextBox txtValue = new TextBox();

        public FrmInput(string strCaption, string strMessage, string strDefaultValue)
        {
            Label lblMessage = new Label();
            Button cmdOK = new Button();
            Button cmdCancel = new Button();

            Text = strCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(320, 100);

            lblMessage.Text = strMessage;
            lblMessage.SetBounds(10, 10, 300, 20);
            txtValue.Text = strDefaultValue;
            txtValue.SetBounds(10, 35, 300, 20);
            cmdOK.Text = "OK";
            // Giving the button a DialogResult lets a click close the modal form with that result,
            // with no click handler.
            cmdOK.DialogResult = DialogResult.OK;
            cmdOK.SetBounds(150, 65, 75, 25);
            cmdCancel.Text = "Cancel";
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.SetBounds(235, 65, 75, 25);

            Controls.AddRange(new Control[] { lblMessage, txtValue, cmdOK, cmdCancel });
            // Enter presses OK and Escape presses Cancel, so both keys close the dialog with the
            // matching result.
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
        }

        public string DefaultValue
        {
            // Reads the text box directly, so after Cancel it still returns whatever was typed;
            // callers must check the dialog result before using it.
            get { return txtValue.Text; }
        }
    }
}
