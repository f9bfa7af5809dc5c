// Stand-in for the application server's service: it answers each operation of IKNmPasriWCF from
// what it receives, and keeps the user parameters of a session's ProgramLogin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmPasriBD.ServiceReference;

namespace KNmPasriWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmPasriWCF : IKNmPasriWCF
    {
        public static List<string> Proveedores;

        private object[] usuario;

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", (object)pDataIN);
            int resultado = Devolver(pDataIN, "Usuario requerido", out pDataOUT, out pStError);
            if (resultado == 0)
                usuario = pDataIN;
            return resultado;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Codigo de programa vacio");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", (object)pDataIN);
            if (pDataIN == null || pDataIN.Length == 0)
                throw new FaultException("Empresa requerida");
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", (object)pDataIN);
            return Devolver(pDataIN, "Sentencia SQL vacia", out pDataOUT, out pStError);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return string.Join(",", Proveedores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            RecsOut = Params.Length;
            return new object[] { ProviderName, CommandText }.Concat(Params).ToArray();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor(ProviderName);
            ErrorCount = 0;
            OwnerData = Delta;
            return null;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            Proveedor(ProviderName);
            return new object[] { ProviderName };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Proveedor(ProviderName);
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            Proveedor(ProviderName);
            return Data;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            OwnerData = CommandText;
        }

        // Prints the call, then faults every operation but ProgramLogin in a session without a login.
        private void Registrar(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
            if (operacion != "ProgramLogin" && usuario == null)
                throw new FaultException("Sesion sin ProgramLogin");
        }

        // A first element null or "" returns 1 with the error and no data; else 0 with the data back.
        private static int Devolver(object[] pDataIN, string error, out object[] pDataOUT, out string pStError)
        {
            bool vacio = pDataIN == null || pDataIN.Length == 0 || "".Equals(pDataIN[0] ?? "");
            pDataOUT = vacio ? new object[0] : pDataIN;
            pStError = vacio ? error : "";
            return vacio ? 1 : 0;
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo != null ? "{ " + string.Join(", ", arreglo.Select(Texto)) + " }" : valor == null ? "null" : valor.ToString();
        }

        private static void Proveedor(string nombre)
        {
            if (!Proveedores.Contains(nombre))
                throw new FaultException("Proveedor desconocido: " + nombre);
        }
    }
}
