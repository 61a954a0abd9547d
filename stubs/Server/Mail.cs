// Stand-in for the kiosk's mail server: an SMTP sink (netDumbster) on 127.0.0.1 that writes each mail it receives,
// as sent, to a file of the mails/ folder in its working directory.
using System;
using System.IO;
using System.Net;
using netDumbster.smtp;

static class Mail
{
    public static SimpleSmtpServer Listen(int pPort)
    {
        Directory.CreateDirectory("mails");
        SimpleSmtpServer lServer = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(pPort).Build();
        lServer.MessageReceived += (sender, e) =>
            File.WriteAllText(Path.Combine("mails", DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".eml"), e.Message.Data);
        Console.WriteLine($"Mails on smtp://127.0.0.1:{pPort} written to {Path.GetFullPath("mails")}");
        return lServer;
    }
}
