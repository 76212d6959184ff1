/*
 * Declares the COM-visible contract that KGnFlujo implements, so COM clients can set the service
 * connection, log in and call the remote operations. Array data travels as plain object
 * parameters, which the implementation casts to object[] before calling the service.
 */
using System;
using System.Runtime.InteropServices;

namespace KGnFlujoBD
{
    [ComVisible(true)]
    [GuidAttribute("E799E0A1-6092-41A2-A09B-F92CE7B0D7F7")]
    public interface IKGnFlujo
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
