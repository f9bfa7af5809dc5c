// Hace la parte del cliente COM: crea KNmPasri, se conecta, inicia sesion y llama algunas operaciones.
// Uso: dotnet run --project example -- HOST PUERTO USUARIO
using System;
using System.Runtime.InteropServices;
using KNmPasriBD;

// Drives one KNmPasri through a session from the command line, using the same object as IKNmPasri
// for the login and plain operations and as Midas.IAppServer for the provider calls. Set_Appserver
// takes the host and port and must come first, then ProgramLogin with the user. Failures surface
// as COMException and are printed, and Dispose runs in every case.
KNmPasri componente = new KNmPasri();
IKNmPasri servidor = componente;
Midas.IAppServer proveedor = componente;
try
{
    servidor.Set_Appserver(args[0], args[1]);
    int resultado = servidor.ProgramLogin(new object[] { args[2] }, out object datos, out string error);
    Console.WriteLine("ProgramLogin: " + resultado + " " + Texto(datos) + " " + error);

    Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());

    resultado = servidor.Generic(new object[] { "CONSULTA", args[2] }, out datos);
    Console.WriteLine("Generic: " + resultado + " " + Texto(datos));

    // The names come back as one comma-separated string, and only the first one is used below.
    string nombres = (string)proveedor.AS_GetProviderNames();
    Console.WriteLine("AS_GetProviderNames: " + nombres);

    object parametros = new object[] { args[2] }, propietario = null;
    object registros = proveedor.AS_GetRecords(nombres.Split(',')[0], -1, out int cantidad, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref propietario);
    Console.WriteLine("AS_GetRecords: " + cantidad + " " + Texto(registros));
}
catch (COMException ex)
{
    Console.WriteLine(ex.Message);
}
finally
{
    componente.Dispose();
}

// Prints nested arrays recursively, for example { CONSULTA, ana }, and a null as null.
static string Texto(object valor) => valor is object[] arreglo ? "{ " + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + " }" : valor?.ToString() ?? "null";
