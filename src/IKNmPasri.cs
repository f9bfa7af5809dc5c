using System;
using System.Runtime.InteropServices;

namespace KNmPasriBD
{
    /// <summary>
    /// COM clients bind to this interface Guid, so its members and their order must match what
    /// registered clients expect.
    /// </summary>
    [ComVisible(true), Guid("8D9E952E-1087-4C97-BDDA-68A3379CAACF")]
    public interface IKNmPasri
    {

        /// <summary>
        /// Must be called first: it creates the channel that every other member depends on.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);

        //chequea y crea los parametros para la aplicacion
        int ProgramLogin(object p_data_in,out object p_data_out, out string p_txtError);

        //metodos generico en windows que realiza la gestion de las operacion en el servidor
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(String pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);


        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        /// <summary>
        /// Unlike Generic, this call is retried after relogin when the connection fails.
        /// </summary>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }
}
