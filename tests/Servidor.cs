/*
 * Starts the application server under mono on a free loopback port, and kills it on disposal. The
 * constructor picks the port before calling Iniciar, so Detener and Iniciar can restart the server
 * on the same port. Conectar gives tests a component already logged in to that server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using KNmPasriBD;
using Xunit;

// Inicia el servidor de aplicaciones (el stand-in de stubs/KNmPasriWCF, bajo mono) en un puerto libre
// de localhost, y lo detiene al terminar.
public sealed class Servidor : IDisposable
{
    public readonly int Puerto;
    private Process proceso;

    public Servidor()
    {
        // Binding port 0 makes the system choose a free port, read back from LocalEndpoint.
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        Puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        Iniciar();
    }

    public void Iniciar()
    {
        string raiz = AppContext.BaseDirectory;
        // Walks up from the build output until the folder holding the solution file is found.
        while (!File.Exists(Path.Combine(raiz, "KNmPasriBD.slnx")))
            raiz = Path.GetDirectoryName(raiz);
        string exe = Path.Combine(raiz, "stubs", "KNmPasriWCF", "bin", "Debug", "net48", "KNmPasriWCF.exe");

        proceso = Process.Start(new ProcessStartInfo("mono", exe + " " + Puerto + " dsEmpleados dsNomina") { RedirectStandardOutput = true });
        // The server prints its first line only after host.Open, so this waits until it accepts
        // connections.
        Assert.NotNull(proceso.StandardOutput.ReadLine());
        // Keeps reading the rest of the output so the server never blocks on a full pipe.
        proceso.StandardOutput.ReadToEndAsync();
    }

    public void Detener()
    {
        proceso.Kill();
        proceso.WaitForExit();
    }

    public void Dispose()
    {
        Detener();
    }

    // Como el cliente COM: Set_Appserver y luego ProgramLogin.
    public KNmPasri Conectar()
    {
        KNmPasri componente = new KNmPasri();
        IKNmPasri servidor = componente;
        servidor.Set_Appserver("localhost", Puerto.ToString());
        // ProgramLogin must return 0, and it needs the host and port set just above.
        Assert.Equal(0, servidor.ProgramLogin(new object[] { "ana" }, out _, out _));
        return componente;
    }
}
