/*
 * Declares the operations that COM clients can call on the gateway: setting the server address,
 * login, generic calls, reading the server date, program paths and SQL execution. Loosely typed
 * data travels as object values, results come back through out parameters, and integer results
 * report status.
 */
using System;

namespace KNmVacLiBD
{
    [System.Runtime.InteropServices.GuidAttribute("07100B63-42C5-4B44-BCA5-DB66F797F275")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IServiceGateway
    {
        void Set_Appserver(string p_servidor, string p_puerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT,out string pStError);
    }
}
