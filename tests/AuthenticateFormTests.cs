/*
 * Drives the log-in dialog without showing it: private controls are fetched by name through
 * reflection, and a button's protected OnClick is invoked directly. The other test files reuse
 * both helpers. The test fills only the user name, so the dialog must report the missing field and
 * leave DialogResult at None.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using SyreRia.ui;
using Xunit;

public class AuthenticateFormTests
{
    internal static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    // clicks a button as the user does, whether or not its form is on screen
    internal static void Click(object owner, string button)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Field<Button>(owner, button), new object[] { EventArgs.Empty });
    }

    [Fact]
    public void LogInWithAnEmptyFieldSaysSoAndStaysOpen()
    {
        using (var form = new AuthenticateForm())
        {
            Field<TextBox>(form, "usernameTextBox").Text = "someone";
            Click(form, "loginButton");
            Assert.Equal("Please enter your user name and password.", Field<Label>(form, "messageLabel").Text);
            Assert.Equal(DialogResult.None, form.DialogResult);
        }
    }
}
