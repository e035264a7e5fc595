using System;
using System.IO;
using System.Net;
using UnityEngine;

/// <summary>
/// Moves the survival record file between this device and the game's FTP server. The scene sets the
/// server's address and login; a file keeps its name on both sides.
/// </summary>
[Serializable]
public class Ftp : MonoBehaviour
{
    public string serwer;
    public string uzytkownik;
    public string haslo;

    // Fetches the server's file of that name into sciezka.
    public virtual void Download(string sciezka)
    {
        using (WebResponse odpowiedz = Zadanie(sciezka, WebRequestMethods.Ftp.DownloadFile).GetResponse())
        using (Stream strumien = odpowiedz.GetResponseStream())
        using (FileStream plik = File.Create(sciezka))
            strumien.CopyTo(plik);
    }

    // Sends sciezka to the server under its file name.
    public virtual void Upload(string sciezka)
    {
        FtpWebRequest zadanie = Zadanie(sciezka, WebRequestMethods.Ftp.UploadFile);
        byte[] dane = File.ReadAllBytes(sciezka);
        using (Stream strumien = zadanie.GetRequestStream())
            strumien.Write(dane, 0, dane.Length);
        zadanie.GetResponse().Close();
    }

    FtpWebRequest Zadanie(string sciezka, string metoda)
    {
#pragma warning disable SYSLIB0014
        FtpWebRequest zadanie = (FtpWebRequest)WebRequest.Create(serwer.TrimEnd('/') + "/" + Path.GetFileName(sciezka));
#pragma warning restore SYSLIB0014
        zadanie.Method = metoda;
        zadanie.Credentials = new NetworkCredential(uzytkownik, haslo);
        zadanie.UsePassive = true;
        return zadanie;
    }
}
