// Stand-in for the Kactus application server, which cannot be had here. It hosts the
// contract IPrehiWcfService over net.tcp, prints each call and computes each answer
// from the call's input; it holds none of the real server's business logic.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmPrehiBD.ServiceReference;

namespace AppServer
{
    // Mono sends a FaultException's own message only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class PrehiWcfService : IPrehiWcfService
    {
        // Data packets of the providers, by name, shared by all sessions.
        private static readonly Dictionary<string, object> proveedores = new Dictionary<string, object>();
        private string usuario;
        private object empresa;

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]));
            Console.WriteLine("Servidor de aplicaciones en " + host.Description.Endpoints[0].Address + "; Enter lo detiene");
            Console.ReadLine();
            host.Close();
        }

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(PrehiWcfService));
            host.AddServiceEndpoint(typeof(IPrehiWcfService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + puerto + "/" + nameof(IPrehiWcfService));
            host.Open();
            return host;
        }

        private static void Imprimir(string llamada, params object[] valores)
        {
            Console.WriteLine(llamada + "(" + string.Join(", ", valores.Select(Texto)) + ")");
        }

        private static string Texto(object valor)
        {
            if (valor is object[])
            {
                return "{" + string.Join(", ", ((object[])valor).Select(Texto)) + "}";
            }
            if (valor is byte[])
            {
                return "byte[" + ((byte[])valor).Length + "]";
            }
            return valor == null ? "null" : valor.ToString();
        }

        private void Llamada(string llamada, params object[] valores)
        {
            Imprimir(llamada, valores);
            if (usuario == null)
            {
                throw new FaultException(llamada + ": la sesion no ha ingresado con ProgramLogin");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string pedido = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            Imprimir("ProgramLogin", pedido);
            pDataOUT = null;
            if (pedido == "")
            {
                pStError = "Debe ingresar un usuario";
                return 1;
            }
            usuario = pedido;
            pStError = "";
            pDataOUT = new object[] { usuario, DateTime.Now };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (proveedores)
            {
                proveedores[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object paquete;
            lock (proveedores)
            {
                proveedores.TryGetValue(ProviderName, out paquete);
            }
            RecsOut = paquete == null ? 0 : 1;
            return paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames");
            lock (proveedores)
            {
                return string.Join(",", proveedores.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", pDataIN);
            empresa = pDataIN[0];
            Console.WriteLine("Empresa de " + usuario + ": " + empresa);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
