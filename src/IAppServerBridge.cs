using System;
using System.Runtime.InteropServices;

namespace KNmGrutuBD
{
    /// <summary>
    /// COM interface exposed to the desktop client. Set_Appserver must be called first, and
    /// ProgramLogin must succeed before the other members are used, because the server session
    /// depends on both.
    /// </summary>
    [ComVisible(true)]
    [Guid("A1731E47-8EA6-467D-880B-937E352D4F82")]
    public interface IAppServerBridge
    {
        #region Propiedades

        void Set_Appserver(string host, string port);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        #endregion
        #region Procedimientos y Metodos Basicos

        /// <summary>
        ///  Función Generica reducida para todos los accesos de BD
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);

        /// <summary>
        /// Busca fecha del servidor
        /// </summary>
        System.DateTime BuscarFechaServidor();

        /// <summary>
        /// Actualiza las salidas de las cookies
        /// </summary>
        void ActualizarSalidas(string pStCodProg);

        /// <summary>
        /// Busca el path de un programa
        /// </summary>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// Generar RMT's
        /// </summary>
        int GenerarRMT(object pDataIN);

        /// <summary>
        /// Selects the company for the current server session.
        /// </summary>
        void AsignaEmpresa(object pDataIN);

        /// <summary>
        /// Returns the server's result code; errors reported by the server come back in pStError
        /// instead of being thrown.
        /// </summary>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        #endregion
    }
}
