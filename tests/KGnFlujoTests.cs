using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnFlujoBD;
using Xunit;

// Drives KGnFlujo as the COM client does, against the stand-in server hosted in this process.
public class KGnFlujoTests : IDisposable
{
    private readonly int port;
    private ServiceHost host;
    private readonly StringWriter log = new StringWriter();
    private readonly KGnFlujo flujo = new KGnFlujo();
    private object owner, output;
    private string error;

    public KGnFlujoTests()
    {
        // Binding to port 0 lets the system pick a free port. The listener is stopped at once so
        // that the service host can bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        // The service may write its log from threads other than the test's, so the writer is
        // synchronized.
        Console.SetOut(TextWriter.Synchronized(log));
        host = AppServer.Program.Open(port, "Flujo");
        flujo.Set_Appserver("127.0.0.1:" + port, "Flujo");
    }

    public void Dispose()
    {
        flujo.Dispose();
        host.Close();
    }

    private int Login(string user)
    {
        return flujo.ProgramLogin(new object[] { user, "clave" }, out output, out error);
    }

    private void Seed(string provider, params object[][] rows)
    {
        int errors;
        Assert.IsType<DBNull>(flujo.AS_ApplyUpdates(provider, rows.ToArray<object>(), 0, out errors, ref owner));
        Assert.Equal(0, errors);
    }

    /// <summary>
    /// A Count of -1 makes the server take every row. The reply is [rows, Params].
    /// </summary>
    private object[] Records(string provider, object prms, out int count)
    {
        return (object[])flujo.AS_GetRecords(provider, -1, out count, 0, null, ref prms, ref owner);
    }

    [Fact]
    public void LoginKeepsTheUserAndRefusesAnEmptyOne()
    {
        Assert.Equal(0, Login("ana"));
        Assert.Equal("ana", ((object[])output)[0]);
        Assert.Equal(1, Login(""));
        Assert.Contains("usuario", error);
    }

    [Fact]
    public void ReadsThroughTheMidasInterface()
    {
        Login("ana");
        Seed("Leer", new object[] { 1, "uno" }, new object[] { 2, "dos" });
        Assert.Contains("Leer", (string)flujo.AS_GetProviderNames());
        object prms = null;
        int count;
        // Count 1 becomes Take(1), so records[0] holds only the row [1, "uno"].
        object[] records = (object[])flujo.AS_GetRecords("Leer", 1, out count, 0, "", ref prms, ref owner);
        Assert.Equal(1, count);
        Assert.Equal(new object[] { 1, "uno" }, ((object[])records[0])[0]);
        // Nothing has called AS_Execute on this provider, so its Params are still null.
        Assert.Null(flujo.AS_GetParams("Leer", ref owner));
        Assert.Equal(new object[] { 2, "dos" }, flujo.AS_RowRequest("Leer", new object[] { 2 }, 0, ref owner));
        // The server replies [Data.Length, Data], which here is [2, ["a", "b"]].
        Assert.Equal(new object[] { 2, new object[] { "a", "b" } }, flujo.AS_DataRequest("Leer", new object[] { "a", "b" }));
    }

    [Fact]
    public void WritesThroughTheMidasInterface()
    {
        Login("ana");
        Seed("Escribir", new object[] { 7, "siete" });
        int count;
        Assert.Equal(new object[] { new object[] { 7, "siete" } }, Records("Escribir", null, out count)[0]);
        object prms = new object[] { 7 };
        flujo.AS_Execute("Escribir", "DELETE", ref prms, ref owner);
        // AS_Execute stored [CommandText, Params] as the provider's Params, and AS_GetParams
        // returns that value.
        Assert.Equal(new object[] { "DELETE", new object[] { 7 } }, flujo.AS_GetParams("Escribir", ref owner));
    }

    [Fact]
    public void GenericAndAsignaEmpresaAnswerForTheSession()
    {
        Login("ana");
        flujo.AsignaEmpresa(new object[] { "EMP01" });
        // Generic returns the input's length, 2. Its output carries the user and company that this
        // session set.
        Assert.Equal(2, flujo.Generic(new object[] { "x", 5 }, out output));
        Assert.Equal(new object[] { "ana", "EMP01", new object[] { "x", 5 } }, output);
    }

    [Fact]
    public void BuscarFechaServidorGivesTheServersClock()
    {
        Login("ana");
        Assert.InRange(flujo.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidasAndBuscarPathProgramaArreglo()
    {
        Login("ana");
        flujo.ActualizarSalidas("NOM001");
        Assert.Contains("ActualizarSalidas(NOM001)", log.ToString());
        flujo.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "-v", "A", "123", out output);
        // Each program becomes tipo/codigo/programa.exe followed by the parameters, then trimmed.
        Assert.Equal(new object[] { "A/123/NOM001.exe -v", "A/123/NOM002.exe -v" }, output);
    }

    [Fact]
    public void GenerarRMTCountsItsInput()
    {
        Login("ana");
        Assert.Equal(3, flujo.GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void EjecutarSQLRunsAStatementAndRefusesAnEmptyOne()
    {
        Login("ana");
        Assert.Equal(0, flujo.EjecutarSQL(new object[] { "SELECT 1", 9 }, out output, out error));
        // The middle value is pDataIN.Length - 1 = 1. The company is empty because AsignaEmpresa
        // was not called in this session.
        Assert.Equal(new object[] { "SELECT 1", 1, "" }, output);
        Assert.NotEqual(0, flujo.EjecutarSQL(new object[] { "" }, out output, out error));
        Assert.Contains("vacia", error);
    }

    [Fact]
    public void AfterADroppedSessionRetryingCallsLogInAgainAndOthersFail()
    {
        Login("luis");
        Seed("Reconectar", new object[] { 1, "uno" });
        // Keeps the channel held in the private field named com, so its state can be checked after
        // the restart.
        ICommunicationObject dropped = (ICommunicationObject)typeof(KGnFlujo)
            .GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flujo);
        Reopen();
        int count;
        // The restarted host has a new session with no user. The read is expected to succeed after
        // the client logs in again, and the seeded row survives in the static dictionary.
        Records("Reconectar", null, out count);
        Assert.Equal(1, count);
        Assert.Equal(CommunicationState.Closed, dropped.State);
        // Two ProgramLogin(luis) lines: the test's own login and the client's repeated one.
        Assert.Equal(2, log.ToString().Split(new[] { "ProgramLogin(luis)" }, StringSplitOptions.None).Length - 1);
        Reopen();
        // After a second restart, this call is expected to fail rather than log in again.
        COMException e = Assert.Throws<COMException>(() => flujo.BuscarFechaServidor());
        Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
    }

    private void Reopen()
    {
        // Closing the host drops the client's session.
        host.Close();
        host = AppServer.Program.Open(port, "Flujo");
    }

    [Fact]
    public void DisposeReleasesTheChannel()
    {
        Login("ana");
        flujo.Dispose();
        Assert.Throws<COMException>(() => flujo.BuscarFechaServidor());
    }

    [Fact]
    public void GetRecordsSendsParamsAsAnArrayAndHandsThemBackEmpty()
    {
        Login("ana");
        Seed("Parametros", new object[] { 1 });
        int count;
        // The server echoes Params as received, so the scalar 5 is expected to arrive wrapped as
        // [5], and DBNull as [""].
        Assert.Equal(new object[] { 5 }, Records("Parametros", 5, out count)[1]);
        Assert.Equal(new object[] { "" }, Records("Parametros", DBNull.Value, out count)[1]);
        object prms = new object[] { 1, 2 };
        Assert.Equal(prms, ((object[])flujo.AS_GetRecords("Parametros", -1, out count, 0, "", ref prms, ref owner))[1]);
        // The array travels unchanged, and the ref argument comes back as an empty text.
        Assert.Equal("", prms);
    }

    [Fact]
    public void DataRequestAndGenericSendDBNullAsAnEmptyText()
    {
        Login("ana");
        Seed("Datos", new object[] { 1 });
        // The reply [1, [""]] shows that the DBNull arrived as a one-element array.
        Assert.Equal(new object[] { 1, new object[] { "" } }, flujo.AS_DataRequest("Datos", DBNull.Value));
        Assert.Equal(1, flujo.Generic(DBNull.Value, out output));
        Assert.Equal(new object[] { "" }, ((object[])output)[2]);
    }

    [Fact]
    public void ErrorsReachTheCallerAsComExceptions()
    {
        Login("ana");
        int count;
        // Find raises a FaultException naming the provider in quotes. The test expects that text
        // inside the COMException.
        Assert.Contains("'NoExiste'", Assert.Throws<COMException>(() => Records("NoExiste", null, out count)).Message);
        // A plain string instead of an object array is expected to be refused with a COMException.
        Assert.Throws<COMException>(() => flujo.ProgramLogin("ana", out output, out error));
    }
}
