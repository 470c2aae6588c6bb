using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using SyreRia;
using SyreRia.Properties;
using SyreRia.ui;
using Xunit;
using static AuthenticateFormTests;

// The BelriLio server stand-in on this machine, which the add-in's two address settings point at.
internal static class TestServer
{
    /// <summary>
    /// A new folder for each run, so the server starts with no sessions, uploads or web maps from
    /// an earlier run.
    /// </summary>
    internal static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "belrilio-tests-" + Guid.NewGuid());

    static TestServer()
    {
        // Binding to port 0 lets the system pick a free port, which is then released for the
        // server to listen on.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        new BelriLioServer.Server(port, DataFolder, new[] { "demo:secret" }).Start();
        // The two paths differ, but the server matches requests by their path endings only.
        Environment.SetEnvironmentVariable("BELRILIO_API_URL", "http://127.0.0.1:" + port + "/belrilio");
        Environment.SetEnvironmentVariable("BELRILIO_UPLOAD_URL", "http://127.0.0.1:" + port + "/upload-o-matic");
    }

    internal static AuthenticateForm LogIn(string username, string password)
    {
        var form = new AuthenticateForm();
        Field<TextBox>(form, "usernameTextBox").Text = username;
        Field<TextBox>(form, "passwordTextBox").Text = password;
        Click(form, "loginButton");
        return form;
    }
}

public class LogInTests
{
    [Fact]
    public void LogInThroughTheDialogThenLogOutThroughTheWindow()
    {
        using (AuthenticateForm form = TestServer.LogIn("demo", "secret"))
            Assert.Equal(DialogResult.OK, form.DialogResult);
        Assert.Equal("demo", Settings.Default.username);
        Assert.NotEmpty(Settings.Default.authToken);
        Assert.NotEmpty(Settings.Default.csrfToken);
        Assert.True(Settings.Default.authExpiresDate > DateTime.Today);

        using (var window = new UploadDockableWindow(null))
        {
            Assert.Equal("Logged in as: demo", Field<Label>(window, "loggedInAsLabel").Text);
            Assert.True(Field<Button>(window, "uploadButton").Enabled);

            Click(window, "loginButton");
            Assert.Equal("Log in", Field<Button>(window, "loginButton").Text);
            Assert.False(Field<Button>(window, "uploadButton").Enabled);
            Assert.False(ConfigProps.GetSavedAuth().isLoggedIn());
        }
    }

    [Fact]
    public void WrongPasswordIsRefusedAndTheDialogStaysOpen()
    {
        using (AuthenticateForm form = TestServer.LogIn("demo", "wrong"))
        {
            Assert.Equal(DialogResult.None, form.DialogResult);
            Assert.Contains("401", Field<Label>(form, "messageLabel").Text);
        }
    }
}
