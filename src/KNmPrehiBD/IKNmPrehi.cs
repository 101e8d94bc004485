/*
 * Declares the COM-visible contract that KNmPrehi implements, so COM clients can set the server
 * address, log in and make the other service calls. The Guid fixes the interface identity that
 * clients bind to.
 */
using System.Runtime.InteropServices;
using System;
namespace KNmPrehiBD
{
    [Guid("14C42955-6F6B-42AE-849F-B91F6CCB0CFD"), ComVisible(true)]
    public interface IKNmPrehi
    {
        void Set_Appserver(String host, String port);
        /// <summary>
        /// Returns the service's status code and passes back both an output array and error text.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(System.Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(System.Object pArrPrograma, string pStParams,
                                               string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(System.Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);

    }
}
