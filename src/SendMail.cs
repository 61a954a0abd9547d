/*
 * Sends one mail from a coroutine, polling each frame until the asynchronous send completes.
 * Errors raised while setting up, such as an unparsable port, become a faulted task. They then go
 * through the same path that logs and reports.
 */
using System;
using System.Collections;
using System.Net.Mail;
using System.Threading.Tasks;
using UnityEngine;

// Envoi d'un courriel par le serveur SMTP des réglages ("smtp": "hôte:port"), sans bloquer l'affichage :
// pResult reçoit true en cas d'erreur, sur la boucle principale.
public static class SendMail
{
    public static void Send(string pTo, string pSubject, string pBody, Action<bool> pResult)
    {
        CoroutineObject.GetInstance().StartCoroutine(Sending(pTo, pSubject, pBody, pResult));
    }

    static IEnumerator Sending(string pTo, string pSubject, string pBody, Action<bool> pResult)
    {
        SmtpClient lClient = null;
        Task lTask;
        try
        {
            string[] lServer = Config.Modules.Smtp.Split(':');
            // Without a port after the colon, port 25 is used.
            lClient = new SmtpClient(lServer[0], lServer.Length > 1 ? int.Parse(lServer[1]) : 25);
            // The recipient is also used as the sender.
            lTask = lClient.SendMailAsync(new MailMessage(pTo, pTo, pSubject, pBody));
        }
        catch (Exception e)
        {
            lTask = Task.FromException(e);
        }
        yield return new WaitUntil(() => lTask.IsCompleted);

        if (lTask.IsFaulted)
        {
            Debug.LogError("Échec de l'envoi du courriel : " + lTask.Exception.GetBaseException().Message);
        }
        lClient?.Dispose();
        // Passes true on failure and false on success, once, whatever happened.
        pResult(lTask.IsFaulted);
    }
}
