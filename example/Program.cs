// Does the COM host's part (the Kactus front end creates KNmPrehiBD.KNmPrehi by its ProgId):
// connects, logs in, makes one call of each operation and prints what comes back.
// Usage: Example.exe host port user password
using System;
using System.Linq;
using System.Runtime.InteropServices;
using KNmPrehiBD;

/// <summary>
/// Texto renders values for the console. Nested object arrays are rendered recursively in braces,
/// so new object[] { "a", new object[] { 1 } } gives {a, {1}}. A byte array gives hyphen-separated
/// hex pairs, so { 1, 2, 3 } gives 01-02-03. Anything else goes through Convert.ToString, which
/// turns null into an empty string.
/// </summary>
class Example
{
    static string Texto(object valor)
    {
        return valor is object[] ? "{" + string.Join(", ", ((object[])valor).Select(Texto)) + "}"
            : valor is byte[] ? BitConverter.ToString((byte[])valor) : Convert.ToString(valor);
    }

    static void Main(string[] args)
    {
        // Finds the class the way a COM host would, by its ProgId rather than by its type name,
        // among the types of the assembly that defines IKNmPrehi; First throws
        // InvalidOperationException if no class carries that ProgId.
        Type clase = typeof(IKNmPrehi).Assembly.GetTypes()
            .First(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == "KNmPrehiBD.KNmPrehi"));
        IKNmPrehi kactus = (IKNmPrehi)Activator.CreateInstance(clase);
        // The same object is used through the MIDAS interface as well; the cast throws
        // InvalidCastException unless the class implements both interfaces.
        Midas.IAppServer midas = (Midas.IAppServer)kactus;
        // ownerData and parametros go by ref to several calls, so each call sees whatever the
        // previous one left in them; parametros starts as a plain string, not an array.
        object salida, ownerData = "cliente", parametros = "sin parametros";
        string error;
        int registros, errores;

        // The server address has to be set before ProgramLogin; args[0] and args[1] are host and
        // port, and fewer than four arguments throws IndexOutOfRangeException here or on the next
        // line.
        kactus.Set_Appserver(args[0], args[1]);
        int login = kactus.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
        Console.WriteLine("ProgramLogin: " + login + " " + Texto(salida) + " " + error);
        // A nonzero result means the login was refused, so the remaining calls are skipped.
        if (login != 0)
        {
            return;
        }
        // -1 is passed as MaxErrors, the returned object is discarded and only the error count is
        // printed.
        midas.AS_ApplyUpdates("clientes", new byte[] { 1, 2, 3 }, -1, out errores, ref ownerData);
        Console.WriteLine("AS_ApplyUpdates: errores " + errores);
        Console.WriteLine("AS_GetProviderNames: " + Texto(midas.AS_GetProviderNames()));
        Console.WriteLine("AS_GetRecords: " + Texto(midas.AS_GetRecords("clientes", -1, out registros, 0, null, ref parametros, ref ownerData)) + ", registros " + registros);
        Console.WriteLine("AS_GetParams: " + Texto(midas.AS_GetParams("clientes", ref ownerData)));
        Console.WriteLine("AS_RowRequest: " + Texto(midas.AS_RowRequest("clientes", new byte[] { 9 }, 1, ref ownerData)));
        Console.WriteLine("AS_DataRequest: " + Texto(midas.AS_DataRequest("clientes", new object[] { "a", 1 })));
        // parametros is replaced with a byte array before AS_Execute, because it goes by ref and
        // the next line prints whatever the call leaves in it.
        parametros = new byte[] { 7, 7 };
        midas.AS_Execute("clientes", "UPDATE clientes SET activo = 1", ref parametros, ref ownerData);
        Console.WriteLine("AS_Execute: " + Texto(parametros));
        Console.WriteLine("Generic: " + kactus.Generic(new object[] { "GEN", 42 }, out salida) + " " + Texto(salida));
        Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
        kactus.ActualizarSalidas("PRG01");
        Console.WriteLine("ActualizarSalidas: hecho");
        // Empty pStParams, user type "A" and the login user name from args[2]; the program list
        // comes back in salida.
        kactus.BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "", "A", args[2], out salida);
        Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(salida));
        Console.WriteLine("GenerarRMT: " + kactus.GenerarRMT(new object[] { "RMT", 2026, 12 }));
        kactus.AsignaEmpresa(new object[] { 7 });
        Console.WriteLine("AsignaEmpresa: hecho");
        Console.WriteLine("EjecutarSQL: " + kactus.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error) + " " + Texto(salida));
        ((IDisposable)kactus).Dispose();
        Console.WriteLine("Dispose: hecho");
    }
}
