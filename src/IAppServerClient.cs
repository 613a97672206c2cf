/*
 * Declares the COM contract, under a fixed GUID, that KNmRnoco implements for COM clients. Each
 * member has a same-named operation on the WCF service contract. Parameters are plain object where
 * that contract uses object arrays, so COM variants can be passed in.
 */
using System;
using System.Runtime.InteropServices;

namespace AppServerGateway
{
    /// <summary>
    /// The Kactus Delphi interface.
    /// </summary>
    [ComVisible(true)]    
    [Guid("D3C83A6C-3AEE-479F-B0C8-A928FCC3A820")]
    public interface IAppServerClient
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);     
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN,out object pDataOUT,out string pStError);
    }
}
