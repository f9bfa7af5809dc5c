using System;
using System.Runtime.InteropServices;
using System.Security;
using System.IO.Compression;
using Microsoft.Win32;
using KNmPasriBD.ServiceReference;
using KactusDiscovery;
using System.ServiceModel;

namespace KNmPasriBD
{
    /// <summary>
    /// COM clients bind to this class by this Guid and ProgId, and AutoDual exposes its members in
    /// declaration order, so renaming, reordering or changing the Guid breaks clients already
    /// registered against it.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("1513023F-48C7-4602-92D5-877C7E7C6243"), ProgId("KNmPasriBD.KNmPasri")]
    public class KNmPasri : IKNmPasri, Midas.IAppServer, IDisposable
    {
        #region Variables
        /// <summary>
        /// Stays null until Set_Appserver runs, so every remote method called before it fails, and
        /// that failure surfaces as a COMException from the general catch.
        /// </summary>
        private IKNmPasriWCF com;
        /// <summary>
        /// Last login input kept by ProgramLogin so InicializaServer can repeat the same login
        /// after a reconnect without the caller resending it.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Kept with g_valueB so InicializaServer can rebuild the channel with the same values the
        /// caller first passed to Set_Appserver.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        #endregion
        #region Constantes
        /// <summary>
        /// Appended after the exception type name in the timeout and communication errors sent to
        /// the client, so the user sees one fixed message whatever the underlying cause.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #endregion

        #region Eventos

        public KNmPasri()
        {
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #endregion

        #region Conexion al servidor
        /// <summary>
        /// Rebuilds the channel and repeats the last login, so the server session (the contract
        /// requires sessions) holds the user parameters again before the failed call is retried.
        /// </summary>
        private void InicializaServer()
        {
            // Must run before the login, because ProgramLogin goes through com and a faulted
            // channel cannot be reused.
            this.Set_Appserver(g_valueA, g_valueB);

            //inicializa parametro de usuario
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is int)
            {
                // ProgramLogin returns 0 with the boxed output 0 after a communication or timeout
                // failure, so that output counts as failure too and the retry never runs without
                // a session.
                throw new COMException(g_Txterror);
            }
        }
        #endregion

        #region Metodo Set para evitar Switch on

        /// <summary>
        /// Each call replaces com with a new channel and then aborts the previous one, since after a
        /// lost connection it may still be Opened and Close on it would throw; both values are kept
        /// so a reconnect can reuse them.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            IKNmPasriWCF anterior = com;
            com = new ServiceWrapper<IKNmPasriWCF>(valueA, valueB).Channel;
            if (anterior != null)
                ((IClientChannel)anterior).Abort();

        }
        #endregion

        #region Metodos

        /// <summary>
        /// Metodos apra definicion del componente para tratarlo como data provider para MIDAS
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // A null result is turned into DBNull.Value because a null reference reaches a COM
            // caller as an empty variant, not as a database null.
            object result;

            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                this.InicializaServer();

                // Single retry after relogin; if it fails again the exception leaves this catch
                // block unwrapped, since the later catch clauses of the same try do not apply to
                // it.
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                this.InicializaServer();

                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (Exception ex)
            {
                // Wrapping in COMException keeps the failure reportable to the COM caller; the
                // type name is prefixed with no separator, so it runs straight into the message
                // text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract passes CommandText through as given; a null becomes an empty string
            // before the call.
            if (CommandText == null)
                CommandText = "";

            // A DBNull parameter list becomes an empty string, which the next step then wraps in a
            // one-element array.
            if (Params is DBNull)
                Params = "";

            object[] param;

            // The contract needs object[], so anything that is not already an array is wrapped as
            // its only element; for example, a single value 5 is sent as { 5 }.
            if (Params is object[] && !(Params is DBNull))
                param = (object[])Params;
            else
            {
                param = new object[1];
                param[0] = Params;
            }



            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);

                // Params is reset after every successful call, so the caller never gets back the
                // array the server may have changed through ref param.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                this.InicializaServer();

                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);

                Params = "";
                return result;
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                this.InicializaServer();

                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);

                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] param;


            // Any non-DBNull Data must already be an object[]; anything else throws an
            // InvalidCastException here, before the try, so it reaches the caller unwrapped.
            if (!(Data is DBNull))
                param = (object[])Data;
            else
            {
                param = new object[1];
                param[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                this.InicializaServer();

                // A timeout here is not retried, unlike AS_ApplyUpdates and AS_GetRecords; only a
                // communication failure leads to relogin and one retry.
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                this.InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                this.InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }


        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                this.InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Connection failures are not retried here: communication errors and timeouts both go
        /// straight back to the caller.
        /// </summary>
        public void AS_Execute(string ProviderName,string CommandText,ref object  Params, ref object OwnerData)
        {
           
            try
            {
                com.AS_Execute(ProviderName, CommandText,ref Params, ref OwnerData);

            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }


        /// <summary>
        /// Metodo que llama al Metodo ProgramLogin remoto que permitira
        /// inicializar la informacion del usuario
        /// </summary>
        /// <param name="p_data_in"></param>
        /// <param name="p_data_out"></param>
        /// <param name="p_txtError"></param>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // Stores the input before the cast so a later reconnect repeats exactly this login,
            // even if the cast below then fails.
            try
            {
                g_data_in = p_data_in;

                object[] pDatain = (object[])p_data_in;
                object[] pDataOUT;

                // A return of 1 means login failure (see InicializaServer), and the error text
                // comes back in p_txtError.
                int i = com.ProgramLogin(pDatain, out pDataOUT, out p_txtError);

                p_data_out = pDataOUT;

                return i;
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                p_data_out = 0;
                // Connection failures do not throw: they return 0 with the exception text as the
                // error and the boxed value 0 as output, so callers must check p_txtError and not
                // just the return code.
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Procedimiento Generico remoto que realiza las operaciones de:
        /// Modificacion,Insercion,Lectura basadas en la informacion de su parametro data_in
        /// </summary>
        /// <param name="pDataIN">Informacion de la operacion </param>
        /// <param name="pDataOUT">Salida del resultado si aplica </param>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] methodparam;

            // DBNull is sent as a single empty-string element; any other value that is not an
            // object[] fails the cast and is reported from the general catch.
            try
            {
                if (pDataIN is DBNull)
                {
                    methodparam = new object[1];
                    methodparam[0] = "";
                }
                else
                    methodparam = (object[])pDataIN;

                // Generic never reconnects; every connection failure and timeout becomes a
                // COMException with the inactivity message.
                object[] arrDataOUT;

                int i = com.Generic(methodparam, out arrDataOUT);

                pDataOUT = arrDataOUT;

                return i;

            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region BuscarFechaBD
        /// <summary>
        /// METODO USADO PARA CONSULTAR LA FECHA DEL SERVIDOR
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Any failure here is reported, never retried, so the caller must log in again
                // itself.
                return com.BuscarFechaServidor();

            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region ActualizarSalidas
        /// <summary>
        /// METODO USADO REALIZA LA ACTUALIZACION DE LAS SALIDAS
        /// </summary>
        public void ActualizarSalidas(String pStCodProg)
        {

            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        #endregion

        #region BuscarPathPrograma
        /// <summary>
        /// "Metodo que busca el nombre de la forma a la que corresponde y la ruta del servidor donde esta almacenada,-
        /// si el programa corresponde es indicarle que nomina debe desplegar."
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a non-array argument comes back as a
                // COMException naming InvalidCastException.
                object[] pDataIN = (object[])pArrPrograma;
                object[] arrDataOUT;

                com.BuscarPathProgramaArreglo(pDataIN, pStParams, pStTipUsua, pStCodUsua, out arrDataOUT);

                pDataOUT = arrDataOUT;
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region GenerarRMT
        /// <summary>
        /// METODO USADO PARA LLAMAR A RMT
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Non-array input fails this cast and is reported as a COMException from the
                // general catch.
                object[] methodparam = (object[])pDataIN;

                return com.GenerarRMT(methodparam);

            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region AsignaEmpresa

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // As in GenerarRMT, the argument must be an object[].
                object[] methodparam = (object[])pDataIN;
                com.AsignaEmpresa(methodparam);
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region EjecutarSQL

        /// <summary>
        /// Retries once after relogin on communication failure or timeout; a failed relogin comes
        /// back as a COMException, but a failure of the retry itself escapes the catch block
        /// without being wrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] methodparam = (object[])pDataIN;

                object[] arrDataOUT;

                int i = com.EjecutarSQL(methodparam, out arrDataOUT, out pStError);

                pDataOUT = arrDataOUT;

                return i;
            }
            catch (FaultException ex)
            {
                // Handle the service fault
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Handle the communication exception
                this.InicializaServer();

                object[] arrDataOUT;
                // The input is cast again because the variables declared inside the try are not in
                // scope in this catch block.
                object[] methodparam = (object[])pDataIN;

                int i = com.EjecutarSQL(methodparam, out arrDataOUT, out pStError);

                pDataOUT = arrDataOUT;

                return i;
            }
            catch (TimeoutException ex)
            {
                // Handle the timeout exception
                this.InicializaServer();

                object[] arrDataOUT;
                object[] methodparam = (object[])pDataIN;

                int i = com.EjecutarSQL(methodparam, out arrDataOUT, out pStError);

                pDataOUT = arrDataOUT;

                return i;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// A faulted channel must be aborted, since Close on it throws; any other state closes
        /// normally. Only the current channel is released here; Set_Appserver already aborted any
        /// earlier one it replaced.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }


        }
        #endregion
    }
}
