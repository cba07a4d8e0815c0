using System.ServiceModel;

namespace KNmGrutuBD.ServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmGrutuWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmGrutuWCF {
        
        [OperationContract(Action="http://kactus/IKNmGrutuWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmGrutuWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmGrutuWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmGrutuWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmGrutuWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/AS_GetParams", ReplyAction="http://kactus/IKNmGrutuWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmGrutuWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/AS_Execute", ReplyAction="http://kactus/IKNmGrutuWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/ProgramLogin", ReplyAction="http://kactus/IKNmGrutuWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/Generic", ReplyAction="http://kactus/IKNmGrutuWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmGrutuWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmGrutuWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmGrutuWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/GenerarRMT", ReplyAction="http://kactus/IKNmGrutuWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmGrutuWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [OperationContract(Action="http://kactus/IKNmGrutuWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmGrutuWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
