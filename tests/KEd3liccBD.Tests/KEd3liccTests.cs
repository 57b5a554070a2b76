/*
 * Each test gets its own instance: the constructor finds a free loopback port, opens AppServer on
 * it with the single provider "dsp", and points a new KEd3licc at it, and Dispose aborts the host.
 * Console output is redirected into log, so assertions can check what AppServer printed for each
 * call it received. Login asserts a zero result before a test goes on. RestartServer reopens the
 * host on the same port, which drops the server-side session and tests how KEd3licc handles a lost
 * session.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KEd3liccBD;
using KEd3liccWCF;
using Xunit;

namespace KEd3liccBD.Tests
{
    // Each test hosts the stand-in application server on a free loopback port and uses KEd3licc
    // as a COM caller does. The stand-in's printed lines are kept in log.
    public class KEd3liccTests : IDisposable
    {
        /// <summary>
        /// Matched with Contains against COMException messages for calls that are not reconnected
        /// after a lost session.
        /// </summary>
        private const string SessionExpired = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Kept so Dispose can restore it, since Console.SetOut affects the whole process.
        /// </summary>
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter log = new StringWriter();
        private readonly int port;
        private ServiceHost host;
        private readonly KEd3licc server = new KEd3licc();

        public KEd3liccTests()
        {
            // Synchronized because AppServer prints from the threads WCF dispatches calls on while
            // the test reads log.
            Console.SetOut(TextWriter.Synchronized(log));
            // Port 0 lets the OS choose a free port; the listener is stopped at once so AppServer
            // can bind the same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.Open(port, new[] { "dsp" });
            server.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            // Abort closes the host at once without waiting for open sessions.
            host.Abort();
            Console.SetOut(console);
        }

        private object[] Login(string user)
        {
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { user }, out dataOut, out error));
            return (object[])dataOut;
        }

        private void RestartServer()
        {
            host.Abort();
            host = AppServer.Open(port, new[] { "dsp" });
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServerAnswer_AndOneWithItsTextForAnEmptyUser()
        {
            object dataOut;
            string error;
            // An empty name makes AppServer return 1 with its text and leaves the session logged
            // out.
            Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("ProgramLogin: no user given", error);

            Assert.Equal(new object[] { "ana" }, Login("ana"));
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServerDate()
        {
            Login("ana");
            // A window of one minute each way allows for the gap between the server reading its
            // clock and the test reading its own.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ProviderReads_ReachTheServer()
        {
            Login("ana");
            object owner = "o";
            object parameters = new object[] { 1, "x" };
            int recsOut;

            Assert.Equal("dsp", server.AS_GetProviderNames());
            Assert.Equal("dsp, o", server.AS_GetParams("dsp", ref owner));
            Assert.Equal("dsp, select, {1, x}", server.AS_GetRecords("dsp", -1, out recsOut, 0, "select", ref parameters, ref owner));
            // 2 is the length of the parameters {1, "x"}, which AppServer returns as RecsOut.
            Assert.Equal(2, recsOut);
            Assert.Equal("dsp, {a}", server.AS_DataRequest("dsp", new object[] { "a" }));
            Assert.Equal("dsp, 7, 2, o", server.AS_RowRequest("dsp", 7, 2, ref owner));
        }

        [Fact]
        public void ProviderReads_ShapeTheirArguments()
        {
            Login("ana");
            object owner = "o";
            object parameters = DBNull.Value;
            int recsOut;

            // DBNull parameters arrive as a one-element array holding "", which AppServer prints
            // as "{}" and counts as 1, and parameters comes back as "".
            Assert.Equal("dsp, select, {}", server.AS_GetRecords("dsp", -1, out recsOut, 0, "select", ref parameters, ref owner));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);

            parameters = 5;
            // A null command text arrives as "", giving "dsp, , {5}" rather than "null", and the
            // scalar 5 arrives wrapped as {5}.
            Assert.Equal("dsp, , {5}", server.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal("", parameters);

            Assert.Equal("dsp, {}", server.AS_DataRequest("dsp", DBNull.Value));
        }

        [Fact]
        public void ProviderWrites_ReachTheServer()
        {
            Login("ana");
            object owner = "o";
            object parameters = "p";
            int errorCount;

            // AppServer returns null, which reaches the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("dsp", "delta", 10, out errorCount, ref owner));
            Assert.Equal(0, errorCount);

            server.AS_Execute("dsp", "delete from t", ref parameters, ref owner);
            // owner comes back changed because AppServer sets OwnerData to the command text, which
            // shows ref values travel back.
            Assert.Equal("delete from t", owner);
        }

        [Fact]
        public void ServerServices_ReachTheServer()
        {
            Login("ana");
            object dataOut;
            string error;

            // AppServer echoes pDataIN and returns its length, so 1 and {""} show that DBNull is
            // sent as a one-element array holding "".
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.Equal(2, server.GenerarRMT(new object[] { "a", "b" }));
            server.BuscarPathProgramaArreglo(new object[] { "p1", "p2" }, "x=1", "T", "ana", out dataOut);
            Assert.Equal(new object[] { "/T/ana/p1?x=1", "/T/ana/p2?x=1" }, dataOut);
            server.AsignaEmpresa(new object[] { "E01" });
            server.ActualizarSalidas("P01");

            // The void calls return nothing to check, so their printed lines show they arrived
            // under the logged-in user.
            Assert.Contains("AsignaEmpresa user=ana E01", log.ToString());
            Assert.Contains("ActualizarSalidas user=ana P01", log.ToString());
        }

        [Fact]
        public void ServerFaults_ReachTheCallerAsComErrorsWithTheirText()
        {
            // A fault thrown by AppServer reaches the caller as a COMException whose Message is
            // the fault text.
            Assert.Equal("AS_GetProviderNames: the session has not logged in",
                Assert.Throws<COMException>(() => server.AS_GetProviderNames()).Message);

            Login("ana");
            object owner = "o";
            Assert.Equal("AS_GetParams: unknown provider nope",
                Assert.Throws<COMException>(() => server.AS_GetParams("nope", ref owner)).Message);
        }

        [Fact]
        public void LostSession_ReconnectsLogsInAgainAndRetries()
        {
            Login("ana");

            RestartServer();
            object owner = "o";
            object parameters = new object[] { 1 };
            int recsOut;
            // The call succeeds after the restart only if KEd3licc reconnects, logs in again as
            // ana and retries.
            Assert.Equal("dsp, select, {1}", server.AS_GetRecords("dsp", -1, out recsOut, 0, "select", ref parameters, ref owner));

            string lines = log.ToString();
            // Splitting on the text and subtracting one counts its occurrences: two logins give
            // three pieces, so 2.
            Assert.Equal(2, lines.Split(new[] { "ProgramLogin ana" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("AS_GetRecords user=ana dsp", lines);
        }

        // Under Mono the old channel's first call after a restart times out.
        [Fact]
        public void LostSession_IsReportedWithTheSessionExpiryText_WhereTheCallDoesNotReconnect()
        {
            Login("ana");
            RestartServer();
            Assert.Contains(SessionExpired, Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);

            // A write that timed out may already have been applied: it is reported, not sent again.
            object dataOut, owner = "o";
            string error;
            int errorCount;
            // Each case sets the server again and logs in before the next restart.
            server.Set_Appserver("localhost", port.ToString());
            Login("ana");
            RestartServer();
            Assert.Contains(SessionExpired, Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error)).Message);

            server.Set_Appserver("localhost", port.ToString());
            Login("ana");
            RestartServer();
            Assert.Contains(SessionExpired, Assert.Throws<COMException>(() => server.AS_ApplyUpdates("dsp", "delta", 10, out errorCount, ref owner)).Message);

            // The log lacks both write names, so neither write was sent again after the timeout.
            Assert.DoesNotContain("EjecutarSQL", log.ToString());
            Assert.DoesNotContain("AS_ApplyUpdates", log.ToString());
        }

        [Fact]
        public void Dispose_EndsTheSession()
        {
            Login("ana");
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
            // The call fails on the client side: AppServer never prints it.
            Assert.DoesNotContain("BuscarFechaServidor", log.ToString());
        }
    }
}
