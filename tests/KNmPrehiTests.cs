using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using KNmPrehiBD;
using Xunit;

// Drives KNmPrehi as its COM host does, against the stand-in server hosted in-process.
public class KNmPrehiTests : IDisposable
{
    /// <summary>
    /// Field initializers run for each test instance, so the port is picked before the constructor
    /// opens the host on it.
    /// </summary>
    private readonly int puerto = PuertoLibre();
    private readonly KNmPrehi kactus = new KNmPrehi();
    /// <summary>
    /// Keeps the original writer so Dispose can restore it; otherwise later output would keep going
    /// into this test's StringWriter.
    /// </summary>
    private readonly TextWriter consola = Console.Out;
    private readonly StringWriter impreso = new StringWriter();
    private ServiceHost host;
    private object ownerData = "cliente";

    public KNmPrehiTests()
    {
        // The service runs calls on other threads that write while the test thread reads, and
        // StringWriter alone is not thread-safe, hence the synchronized wrapper.
        Console.SetOut(TextWriter.Synchronized(impreso));
        host = PrehiWcfService.Abrir(puerto);
        kactus.Set_Appserver("127.0.0.1", puerto.ToString());
    }

    public void Dispose()
    {
        Console.SetOut(consola);
        kactus.Dispose();
        // Abort ends the host at once, without waiting for open sessions to close.
        host.Abort();
    }

    private static int PuertoLibre()
    {
        // Port 0 lets the OS choose a free port. The listener is stopped again right away so that
        // the host can bind to that port.
        TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
        escucha.Start();
        int libre = ((IPEndPoint)escucha.LocalEndpoint).Port;
        escucha.Stop();
        return libre;
    }

    private int Ingresar(string usuario, out object salida, out string error)
    {
        return kactus.ProgramLogin(new object[] { usuario, "secreto" }, out salida, out error);
    }

    private void Ingresar()
    {
        object salida;
        string error;
        Assert.Equal(0, Ingresar("ana", out salida, out error));
    }

    private void ReiniciarServidor()
    {
        // Reopening on the same port keeps kactus pointed at it, but the new host has none of the
        // old sessions, so the login is lost.
        host.Abort();
        host = PrehiWcfService.Abrir(puerto);
    }

    [Fact]
    public void SetAppserverConectaAlServidorDeHostYPuertoDados()
    {
        // The first host is aborted, so a login can only succeed if Set_Appserver really moved the
        // connection to localhost:otro.
        int otro = PuertoLibre();
        ServiceHost segundo = PrehiWcfService.Abrir(otro);
        host.Abort();
        try
        {
            kactus.Set_Appserver("localhost", otro.ToString());
            Ingresar();
        }
        finally
        {
            segundo.Abort();
        }
    }

    [Fact]
    public void ProgramLoginAceptadoDevuelveElUsuario()
    {
        object salida;
        string error;
        Assert.Equal(0, Ingresar("ana", out salida, out error));
        Assert.Equal("ana", ((object[])salida)[0]);
        Assert.IsType<DateTime>(((object[])salida)[1]);
    }

    [Fact]
    public void SinLoginElServidorRechazaConSuTexto()
    {
        object salida;
        string error;
        Assert.Equal(1, Ingresar("", out salida, out error));
        Assert.Equal("Debe ingresar un usuario", error);
        COMException fallo = Assert.Throws<COMException>(() => kactus.Generic(new object[] { "GEN" }, out salida));
        Assert.Equal("Generic: la sesion no ha ingresado con ProgramLogin", fallo.Message);
    }

    [Fact]
    public void ASGetProviderNamesListaLosProveedores()
    {
        Ingresar();
        int errores;
        kactus.AS_ApplyUpdates("nombres", new byte[] { 1 }, -1, out errores, ref ownerData);
        Assert.Contains("nombres", ((string)kactus.AS_GetProviderNames()).Split(','));
    }

    [Fact]
    public void ASGetRecordsDevuelveElPaqueteDelProveedor()
    {
        Ingresar();
        int errores, registros;
        object parametros = new object[] { "p1", 2 };
        kactus.AS_ApplyUpdates("registros", new byte[] { 1, 2, 3 }, -1, out errores, ref ownerData);
        // The stored packet comes back, and RecsOut is 1 because a packet exists for that
        // provider.
        Assert.Equal(new byte[] { 1, 2, 3 }, kactus.AS_GetRecords("registros", -1, out registros, 0, null, ref parametros, ref ownerData));
        Assert.Equal(1, registros);
        Assert.Equal("", parametros);
        Assert.Contains("AS_GetRecords(registros, -1, 0, , {p1, 2}, cliente)", impreso.ToString());
    }

    [Fact]
    public void ASApplyUpdatesSinErroresDevuelveDBNull()
    {
        Ingresar();
        int errores;
        Assert.Same(DBNull.Value, kactus.AS_ApplyUpdates("cambios", new byte[] { 4 }, -1, out errores, ref ownerData));
        Assert.Equal(0, errores);
        Assert.Contains("AS_ApplyUpdates(cambios, byte[1], -1, cliente)", impreso.ToString());
    }

    [Fact]
    public void ASGetParamsDevuelveLoQueElServidorContesta()
    {
        Ingresar();
        Assert.Equal("cliente", kactus.AS_GetParams("parametros", ref ownerData));
    }

    [Fact]
    public void ASRowRequestDevuelveLaFila()
    {
        Ingresar();
        Assert.Equal(new byte[] { 9, 8 }, kactus.AS_RowRequest("filas", new byte[] { 9, 8 }, 1, ref ownerData));
    }

    [Fact]
    public void ASDataRequestEnviaLosDatos()
    {
        Ingresar();
        Assert.Equal("a,1", kactus.AS_DataRequest("datos", new object[] { "a", 1 }));
    }

    [Fact]
    public void ASExecuteEjecutaElComandoEnElServidor()
    {
        Ingresar();
        byte[] enviado = { 7, 7 };
        object parametros = enviado;
        kactus.AS_Execute("comandos", "DELETE FROM clientes", ref parametros, ref ownerData);
        Assert.Equal(enviado, parametros);
        // Equal content in a different instance shows that Params was written back from the
        // server's reply rather than left untouched.
        Assert.NotSame(enviado, parametros);
        Assert.Contains("AS_Execute(comandos, DELETE FROM clientes, byte[2], cliente)", impreso.ToString());
    }

    [Fact]
    public void GenericDevuelveLaRespuestaDelServidor()
    {
        Ingresar();
        object salida;
        Assert.Equal(2, kactus.Generic(new object[] { "GEN", 42 }, out salida));
        Assert.Equal(new object[] { "GEN", 42 }, salida);
    }

    [Fact]
    public void BuscarFechaServidorDevuelveLaHoraDelServidor()
    {
        Ingresar();
        // Server and test share a machine, so a one-minute window either side is enough.
        Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidasLlegaAlServidor()
    {
        Ingresar();
        kactus.ActualizarSalidas("PRG01");
        Assert.Contains("ActualizarSalidas(PRG01)", impreso.ToString());
    }

    [Fact]
    public void BuscarPathProgramaArregloDevuelveLosProgramas()
    {
        Ingresar();
        object salida;
        kactus.BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "", "A", "ana", out salida);
        Assert.Equal(new object[] { "PRG01", "PRG02" }, salida);
    }

    [Fact]
    public void GenerarRMTDevuelveLaRespuestaDelServidor()
    {
        Ingresar();
        Assert.Equal(3, kactus.GenerarRMT(new object[] { "RMT", 2026, 12 }));
    }

    [Fact]
    public void AsignaEmpresaLlegaALaSesion()
    {
        Ingresar();
        kactus.AsignaEmpresa(new object[] { 7 });
        // The server prints the user from the earlier login, which shows the call ran in the same
        // session.
        Assert.Contains("Empresa de ana: 7", impreso.ToString());
    }

    [Fact]
    public void EjecutarSQLDevuelveLaRespuestaDelServidor()
    {
        Ingresar();
        object salida;
        string error;
        Assert.Equal(1, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
        Assert.Equal(new object[] { "SELECT 1" }, salida);
        Assert.Equal("", error);
    }

    [Fact]
    public void EjecutarSQLReconectaEIngresaDeNuevoTrasPerderLaSesion()
    {
        Ingresar();
        ReiniciarServidor();
        object salida;
        string error;
        // The session was dropped by the restart, so success here means EjecutarSQL reconnected
        // and logged in again.
        Assert.Equal(1, kactus.EjecutarSQL(new object[] { "SELECT 2" }, out salida, out error));
        Assert.Equal(new object[] { "SELECT 2" }, salida);
    }

    [Fact]
    public void SesionPerdidaSoloSeRecuperaEnLasLlamadasQueReconectan()
    {
        Ingresar();
        int errores, registros;
        object parametros = DBNull.Value, salida;
        kactus.AS_ApplyUpdates("perdida", new byte[] { 5 }, -1, out errores, ref ownerData);
        ReiniciarServidor();
        // After the restart the packet is still there because the provider dictionary is static,
        // and the call only passes the server's login check if AS_GetRecords reconnected and
        // logged in again.
        Assert.Equal(new byte[] { 5 }, kactus.AS_GetRecords("perdida", -1, out registros, 0, null, ref parametros, ref ownerData));
        ReiniciarServidor();
        // Generic does not reconnect, so after a second restart it fails with the timeout text.
        COMException fallo = Assert.Throws<COMException>(() => kactus.Generic(new object[] { "GEN" }, out salida));
        Assert.Contains("El tiempo de inactividad ha sido superado", fallo.Message);
    }

    [Fact]
    public void DBNullYValoresSolosSeEnvianComoArreglos()
    {
        Ingresar();
        object salida, parametros = DBNull.Value;
        int registros;
        Assert.Equal(1, kactus.Generic(DBNull.Value, out salida));
        Assert.Equal(new object[] { "" }, salida);
        Assert.Equal("", kactus.AS_DataRequest("datos", DBNull.Value));
        kactus.AS_GetRecords("vacio", -1, out registros, 0, null, ref parametros, ref ownerData);
        parametros = "p1";
        kactus.AS_GetRecords("vacio", -1, out registros, 0, null, ref parametros, ref ownerData);
        // DBNull Params reached the server as an empty array, and a single string as a one-element
        // array.
        Assert.Contains("AS_GetRecords(vacio, -1, 0, , {}, cliente)", impreso.ToString());
        Assert.Contains("AS_GetRecords(vacio, -1, 0, , {p1}, cliente)", impreso.ToString());
    }

    [Fact]
    public void DisposeCierraLaConexion()
    {
        Ingresar();
        kactus.Dispose();
        object salida;
        // After Dispose, calls are expected to fail with COMException.
        Assert.Throws<COMException>(() => kactus.Generic(new object[] { "GEN" }, out salida));
    }
}
