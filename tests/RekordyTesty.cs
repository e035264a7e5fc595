/*
 * Each test runs against a pyftpdlib server whose root is a fresh temp folder seeded with a global
 * record of 00:10:00, reachable through the FTP environment variable. A test sets SIEC and a local
 * best time, opens the Survival window, and compares the shown records and the server file.
 * Dispose stops the server and clears FTP before the base cleanup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J4 against a real FTP server (pyftpdlib) that each test starts on a free loopback port.</summary>
public class RekordyTesty : Gra, IDisposable
{
    readonly string serwer = Directory.CreateTempSubdirectory("ftp").FullName;
    readonly Process ftp;

    public RekordyTesty()
    {
        File.WriteAllText(Path.Combine(serwer, "Wynik.txt"), "00:10:00");
        // Binding to port 0 makes the OS pick a free port, and the listener is stopped so python
        // can bind the same number.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {port} -w -u gra -P gra -d {serwer}") { RedirectStandardError = true });
        // Reading stderr asynchronously keeps the server from blocking on a full pipe.
        ftp.BeginErrorReadLine();
        // Polls up to 100 times, 50 ms apart. On the 101st refusal the filter is false, so the
        // SocketException fails the constructor.
        for (int i = 0; ; i++)
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) when (i < 100) { System.Threading.Thread.Sleep(50); }
        Environment.SetEnvironmentVariable("FTP", $"ftp://127.0.0.1:{port}/");
    }

    void IDisposable.Dispose()
    {
        ftp.Kill();
        ftp.WaitForExit();
        Environment.SetEnvironmentVariable("FTP", null);
        Dispose();
    }

    // Opens the Survival window with this device's best LOKALNY; returns the records text.
    string Rekordy(string siec, string lokalny)
    {
        Environment.SetEnvironmentVariable("SIEC", siec);
        Start();
        PlayerPrefs.SetString("Wynik", lokalny);
        Start();
        Wpisz("call NoweOkno Survival");
        return GameObject.Find("Wynik").GetComponent<Text>().text;
    }

    string NaSerwerze() => File.ReadAllText(Path.Combine(serwer, "Wynik.txt"));

    [Fact]
    public void J4_BetterLocalTimeIsUploaded()
    {
        // A longer time is better: 00:20:00 beats the server's 00:10:00, so both lines show it and
        // it is uploaded.
        Assert.Equal("Records:\nGlobal: 00:20:00\nYours: 00:20:00", Rekordy("1", "00:20:00"));
        Assert.Equal("00:20:00", NaSerwerze());
        BezBledow();
    }

    [Fact]
    public void J4_WorseLocalTimeLeavesTheServerAlone()
    {
        Assert.Equal("Records:\nGlobal: 00:10:00\nYours: 00:05:00", Rekordy("1", "00:05:00"));
        Assert.Equal("00:10:00", NaSerwerze());
        BezBledow();
    }

    [Fact]
    public void J4_OfflineReadsTheFileOnDiskAndTransfersNothing()
    {
        File.WriteAllText(Path.Combine(folder, "Wynik.txt"), "00:03:00");
        // With SIEC set to 0 the global line comes from the local file; 00:05:00 beats its
        // 00:03:00, so the file is rewritten while the server keeps 00:10:00.
        Assert.Equal("Records:\nGlobal: 00:05:00\nYours: 00:05:00", Rekordy("0", "00:05:00"));
        Assert.Equal("00:05:00", File.ReadAllText(Path.Combine(folder, "Wynik.txt")));
        Assert.Equal("00:10:00", NaSerwerze());
        BezBledow();
    }

    /// <summary>
    /// 1 h 2 min 3 s gives 3600 + 120 + 3 = 3723.
    /// </summary>
    [Fact]
    public void HoursMinutesSecondsToSeconds() =>
        Assert.Equal(3723f, new GameObject().AddComponent<MenuGlowne>().PrzeliczanieNaDziesietne("01:02:03"));
}
