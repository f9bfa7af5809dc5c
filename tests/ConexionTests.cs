/*
 * Checks how the component behaves when its server goes away, with each test starting its own
 * Servidor so that stopping it affects no other test. After a restart the component is expected to
 * recover and retry the call. While the server stays down, calls fail as COMException, and Dispose
 * must still succeed on the broken channel.
 */
using System;
using System.Runtime.InteropServices;
using KNmPasriBD;
using Xunit;

// Perdidas de conexion: cada test detiene o reinicia un servidor propio.
public class ConexionTests
{
    /// <summary>
    /// A call that fails while the server is down is expected to give a message ending with this
    /// text.
    /// </summary>
    const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

    [Fact]
    public void TrasReiniciarElServidor_ReconectaRepiteElLoginYReintenta()
    {
        using Servidor servidor = new Servidor();
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;
        Midas.IAppServer proveedor = componente;

        // KNmPasriWCF faults any call in a session that has had no ProgramLogin, so success after
        // the restart shows the login was redone on the new session before the call was retried.
        servidor.Detener();
        servidor.Iniciar();
        Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out object datos, out _));
        Assert.Equal(new object[] { "SELECT 1" }, datos);

        servidor.Detener();
        servidor.Iniciar();
        object parametros = "ana", propietario = null;
        Assert.Equal(new object[] { "dsEmpleados", "", "ana" }, proveedor.AS_GetRecords("dsEmpleados", -1, out _, 0, null, ref parametros, ref propietario));
    }

    [Fact]
    public void ConElServidorDetenido_NoReintentaOFallaUnaSolaVez()
    {
        using Servidor servidor = new Servidor();
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;
        servidor.Detener();

        Assert.EndsWith(Inactividad, Assert.Throws<COMException>(() => cliente.Generic(new object[] { "CONSULTA" }, out _)).Message);

        // With the server still down, the login does not throw: it is expected to return 0, with 0
        // as its data and a non-empty error.
        Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out object datos, out string error));
        Assert.Equal(0, datos);
        Assert.NotEmpty(error);

        // El nuevo login tambien pierde la conexion: falla sin reintentar la llamada.
        Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out _, out _));
    }

    [Fact]
    public void AntesDeSet_Appserver_FallaComoCOMException()
    {
        IKNmPasri cliente = new KNmPasri();

        Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
    }

    [Fact]
    public void Dispose_AbortaUnCanalConFalla()
    {
        using Servidor servidor = new Servidor();
        KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;
        servidor.Detener();

        // La primera llamada fallida deja el canal abierto; la segunda lo deja con falla.
        Assert.Throws<COMException>(() => cliente.GenerarRMT(new object[] { "2026" }));
        Assert.Throws<COMException>(() => cliente.GenerarRMT(new object[] { "2026" }));

        // This passes only if Dispose does not throw; in WCF, closing a faulted channel throws,
        // while aborting it does not.
        componente.Dispose();
    }
}
