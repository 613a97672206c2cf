// Stand-in for the remote application server, which can't be had here. Its answers are plain
// values computed from what it receives; values in object slots are strings or numbers, since
// Mono's WCF serializes nothing else there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using AppServerGateway.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// Hosts AppServerService at net.tcp://localhost:{puerto}/ with the credentials it accepts and
    /// the writer where each call is printed.
    /// </summary>
    public class AppServerHost : ServiceHost
    {
        public AppServerHost(int puerto, string usuario, string clave, TextWriter salida)
            : base(typeof(AppServerService))
        {
            Usuario = usuario;
            Clave = clave;
            Salida = TextWriter.Synchronized(salida);
            AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/");
        }

        public string Usuario { get; private set; }
        public string Clave { get; private set; }
        public TextWriter Salida { get; private set; }
    }

    /// <summary>
    /// One instance per session. Every operation but ProgramLogin needs a good login first.
    /// Mono's WCF sends a FaultException's reason to the client only with exception details on.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        /// <summary>
        /// Providers by name, each a list of records, shared by all sessions.
        /// </summary>
        static readonly Dictionary<string, List<string>> Proveedores = new Dictionary<string, List<string>>();

        bool ingresado;

        AppServerHost Host
        {
            get { return (AppServerHost)OperationContext.Current.Host; }
        }

        static string Texto(object valor)
        {
            var arreglo = valor as object[];
            if (arreglo != null)
                return "[" + string.Join(", ", arreglo.Select(Texto)) + "]";
            return valor == null ? "null" : Convert.ToString(valor);
        }

        /// <summary>
        /// Prints the call and refuses it when the session has no good login.
        /// </summary>
        void Recibir(string operacion, params object[] argumentos)
        {
            Host.Salida.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
            if (!ingresado)
                throw new FaultException("La sesión no ha ingresado: " + operacion + " no está permitido");
        }

        static List<string> Registros(string ProviderName)
        {
            List<string> registros;
            if (!Proveedores.TryGetValue(ProviderName, out registros))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            return registros;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Host.Salida.WriteLine("ProgramLogin(" + Texto(pDataIN) + ")");
            ingresado = pDataIN != null && pDataIN.Length == 2 && Equals(pDataIN[0], Host.Usuario) && Equals(pDataIN[1], Host.Clave);
            pDataOUT = ingresado ? new object[] { Host.Usuario } : new object[0];
            pStError = ingresado ? "" : "Usuario o clave no válidos";
            return ingresado ? 0 : 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibir("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Proveedores)
            {
                if (!Proveedores.ContainsKey(ProviderName))
                    Proveedores[ProviderName] = new List<string>();
                Proveedores[ProviderName].Add(Convert.ToString(Delta));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibir("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (Proveedores)
            {
                var registros = Count >= 0 ? Registros(ProviderName).Take(Count).ToList() : Registros(ProviderName);
                RecsOut = registros.Count;
                return string.Join("\n", registros);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibir("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Recibir("AS_GetProviderNames");
            lock (Proveedores)
                return string.Join(",", Proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibir("AS_GetParams", ProviderName, OwnerData);
            lock (Proveedores)
                return Registros(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibir("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibir("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibir("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibir("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibir("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibir("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibir("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibir("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("EjecutarSQL", (object)pDataIN);
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = new object[0];
                pStError = "Falta la sentencia SQL";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
