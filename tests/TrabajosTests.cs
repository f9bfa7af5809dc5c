/*
 * Exercises each operation of IKNmPasri and Midas.IAppServer through the component against one
 * server shared by the class, checking the echoed data, counts, error texts and fault messages
 * that come back. Most tests take a connected component from the fixture, while the login test
 * sets the server address itself. Besides plain results, the tests fix how argument values such as
 * DBNull.Value and scalars are converted on the way, and how server faults become COMException
 * messages.
 */
using System;
using System.Runtime.InteropServices;
using KNmPasriBD;
using Xunit;

// Un test por trabajo, contra un servidor compartido, como los llama un cliente COM.
public class TrabajosTests : IClassFixture<Servidor>
{
    /// <summary>
    /// xUnit creates one Servidor for the whole class and disposes it after the last test, so the
    /// tests share the server while each one uses its own component.
    /// </summary>
    private readonly Servidor servidor;

    public TrabajosTests(Servidor servidor)
    {
        this.servidor = servidor;
    }

    [Fact]
    public void ProgramLogin_DevuelveLosDatosOElErrorDelServidor()
    {
        using KNmPasri componente = new KNmPasri();
        IKNmPasri cliente = componente;
        cliente.Set_Appserver("localhost", servidor.Puerto.ToString());

        // A filled first element is expected to give 0, the data echoed and an empty error; an
        // empty first element gives 1 and the server's message.
        Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "01" }, out object datos, out string error));
        Assert.Equal(new object[] { "ana", "01" }, datos);
        Assert.Equal("", error);

        Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out datos, out error));
        Assert.Equal("Usuario requerido", error);
    }

    [Fact]
    public void Generic_EnviaLosDatosYDBNullComoCadenaVacia()
    {
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;

        Assert.Equal(2, cliente.Generic(new object[] { "CONSULTA", 7 }, out object datos));
        Assert.Equal(new object[] { "CONSULTA", 7 }, datos);

        // DBNull.Value is expected to reach the server as { "" }, so the count is 1.
        Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
        Assert.Equal(new object[] { "" }, datos);

        // A lone string is not wrapped into an array as it is for the Params of AS_GetRecords, and
        // the cast failure is expected inside the COMException's message.
        Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => cliente.Generic("CONSULTA", out _)).Message);
    }

    [Fact]
    public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
    {
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;

        // The server runs on localhost, so the time it returns should be within a minute of the
        // local clock.
        Assert.True(Math.Abs((cliente.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
    }

    [Fact]
    public void ActualizarSalidas_UnCodigoVacioDaLaFallaDelServidor()
    {
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;

        cliente.ActualizarSalidas("NM001");
        // The fault's reason is expected to come through word for word as the COMException
        // message.
        Assert.Equal("Codigo de programa vacio", Assert.Throws<COMException>(() => cliente.ActualizarSalidas("")).Message);
    }

    [Fact]
    public void BuscarPathProgramaArreglo_DevuelveProgramasYParametros()
    {
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;

        cliente.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "P", "A", "ana", out object datos);
        // The programs are followed by the three string arguments in order, so 2 + 3 = 5 elements
        // come back.
        Assert.Equal(new object[] { "NM001", "NM002", "P", "A", "ana" }, datos);

        Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => cliente.BuscarPathProgramaArreglo("NM001", "P", "A", "ana", out _)).Message);
    }

    [Fact]
    public void GenerarRMT_DevuelveLaCantidadEnviada()
    {
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;

        // The result is the number of elements sent, here 3.
        Assert.Equal(3, cliente.GenerarRMT(new object[] { "2026", "12", "ana" }));
    }

    [Fact]
    public void AsignaEmpresa_SinEmpresaDaLaFallaDelServidor()
    {
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;

        cliente.AsignaEmpresa(new object[] { "01" });
        Assert.Equal("Empresa requerida", Assert.Throws<COMException>(() => cliente.AsignaEmpresa(new object[0])).Message);
    }

    [Fact]
    public void EjecutarSQL_DevuelveLosDatosOElError()
    {
        using KNmPasri componente = servidor.Conectar();
        IKNmPasri cliente = componente;

        Assert.Equal(0, cliente.EjecutarSQL(new object[] { "UPDATE NM_EMPLE SET X = :1", 5 }, out object datos, out string error));
        Assert.Equal(new object[] { "UPDATE NM_EMPLE SET X = :1", 5 }, datos);

        // Same rule as ProgramLogin: an empty first element gives 1 and the server's error text.
        Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out _, out error));
        Assert.Equal("Sentencia SQL vacia", error);
    }

    [Fact]
    public void AS_GetRecords_AjustaComandoYParametros()
    {
        using KNmPasri componente = servidor.Conectar();
        Midas.IAppServer proveedor = componente;
        object parametros = 5, propietario = null;

        // A null CommandText is expected to arrive as "" and the single value 5 as a one-element
        // Params, so the count is 1; afterwards the ref Params reads "".
        object registros = proveedor.AS_GetRecords("dsEmpleados", -1, out int cantidad, 0, null, ref parametros, ref propietario);
        Assert.Equal(new object[] { "dsEmpleados", "", 5 }, registros);
        Assert.Equal(1, cantidad);
        Assert.Equal("", parametros);

        parametros = new object[] { 1, 2 };
        proveedor.AS_GetRecords("dsEmpleados", -1, out cantidad, 0, "SELECT", ref parametros, ref propietario);
        Assert.Equal(2, cantidad);

        // DBNull.Value as Params is expected to be sent as { "" }.
        parametros = DBNull.Value;
        Assert.Equal(new object[] { "dsEmpleados", "SELECT", "" }, proveedor.AS_GetRecords("dsEmpleados", -1, out _, 0, "SELECT", ref parametros, ref propietario));
    }

    [Fact]
    public void AS_ApplyUpdates_UnResultadoNuloLlegaComoDBNull()
    {
        using KNmPasri componente = servidor.Conectar();
        Midas.IAppServer proveedor = componente;
        object propietario = null;

        // A null result from the server is expected to reach the COM caller as DBNull.Value, and
        // OwnerData comes back holding the Delta that was sent.
        Assert.Equal(DBNull.Value, proveedor.AS_ApplyUpdates("dsEmpleados", "delta", 0, out int errores, ref propietario));
        Assert.Equal(0, errores);
        Assert.Equal("delta", propietario);
    }

    [Fact]
    public void AS_GetProviderNamesYGetParams_SoloProveedoresConocidos()
    {
        using KNmPasri componente = servidor.Conectar();
        Midas.IAppServer proveedor = componente;
        object propietario = null;

        // The names are joined with commas in the server's order, and a name outside that list
        // faults.
        Assert.Equal("dsEmpleados,dsNomina", proveedor.AS_GetProviderNames());
        Assert.Equal(new object[] { "dsNomina" }, proveedor.AS_GetParams("dsNomina", ref propietario));
        Assert.Equal("Proveedor desconocido: dsOtro", Assert.Throws<COMException>(() => proveedor.AS_GetParams("dsOtro", ref propietario)).Message);
    }

    [Fact]
    public void AS_RowRequestYDataRequest_DevuelvenFilaYDatos()
    {
        using KNmPasri componente = servidor.Conectar();
        Midas.IAppServer proveedor = componente;
        object propietario = null;

        Assert.Equal(new object[] { "ana", 7 }, proveedor.AS_RowRequest("dsEmpleados", new object[] { "ana", 7 }, 1, ref propietario));
        Assert.Equal(new object[] { "ana" }, proveedor.AS_DataRequest("dsEmpleados", new object[] { "ana" }));
        // DBNull.Value as Data is expected to be sent as { "" } and echoed back.
        Assert.Equal(new object[] { "" }, proveedor.AS_DataRequest("dsEmpleados", DBNull.Value));
    }

    [Fact]
    public void AS_Execute_DevuelveElComandoEnOwnerData()
    {
        using KNmPasri componente = servidor.Conectar();
        Midas.IAppServer proveedor = componente;
        object parametros = new object[] { 1 }, propietario = null;

        proveedor.AS_Execute("dsNomina", "DELETE FROM NM_TEMP", ref parametros, ref propietario);
        // OwnerData is expected to come back holding the command text.
        Assert.Equal("DELETE FROM NM_TEMP", propietario);
    }
}
