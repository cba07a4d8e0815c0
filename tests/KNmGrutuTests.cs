using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;

using KNmGrutuBD;
using Xunit;

namespace KNmGrutuBD.Tests
{
    /// <summary>
    /// Each test hosts the stand-in application server on its own free loopback port and goes
    /// through KNmGrutu as the desktop client does.
    /// </summary>
    public class KNmGrutuTests : IDisposable
    {
        /// <summary>
        /// Kept so the reconnect test can restart a host at the same address KNmGrutu already
        /// points at.
        /// </summary>
        readonly int port;
        ServiceHost host;
        readonly KNmGrutu server = new KNmGrutu();

        public KNmGrutuTests()
        {
            // Binding to port 0 lets the system pick a free port, and stopping the listener at
            // once frees it so the service host can bind that same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.Program.Start(port);
            server.Set_Appserver("127.0.0.1", port.ToString());
        }

        public void Dispose()
        {
            // Abort drops the host and its open sessions without waiting for them to close.
            host.Abort();
        }

        int Login(string user, string password, out object dataOut, out string error)
        {
            return server.ProgramLogin(new object[] { user, password }, out dataOut, out error);
        }

        void Login()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Login("ana", "secreto", out dataOut, out error));
        }

        [Fact]
        public void CallBeforeSetAppserverIsACOMException()
        {
            object dataOut;
            // Set_Appserver is never called on this fresh instance, and the call is expected to
            // fail as a COMException.
            Assert.Throws<COMException>(() => new KNmGrutu().Generic(new object[] { "x" }, out dataOut));
        }

        [Fact]
        public void ProgramLoginAcceptsAUserAndRefusesAnEmptyPassword()
        {
            object dataOut;
            string error;
            Assert.Equal(1, Login("ana", "", out dataOut, out error));
            Assert.NotEmpty(error);
            Assert.Equal(0, Login("ana", "secreto", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
        }

        [Fact]
        public void ProviderCallsKeepAndReturnTheDataPacket()
        {
            Login();
            byte[] packet = { 1, 2, 3 };
            object owner = "";
            int errors;
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Clientes", packet, 0, out errors, ref owner));
            Assert.Equal("Clientes", server.AS_GetProviderNames());
            object parameters = DBNull.Value;
            int recs;
            // The same bytes stored under "Clientes" come back, and parameters passed as
            // DBNull.Value are expected back as an empty string.
            Assert.Equal(packet, server.AS_GetRecords("Clientes", -1, out recs, 0, null, ref parameters, ref owner));
            Assert.Equal("", parameters);
            Assert.Equal("Clientes", server.AS_GetParams("Clientes", ref owner));
            Assert.Equal(packet, server.AS_RowRequest("Clientes", packet, 0, ref owner));
            Assert.Equal("a,b", server.AS_DataRequest("Clientes", new object[] { "a", "b" }));
            server.AS_Execute("Clientes", "delete", ref parameters, ref owner);
            Assert.Equal("delete", owner);
            COMException unknown = Assert.Throws<COMException>(() => server.AS_GetRecords("Nada", -1, out recs, 0, "", ref parameters, ref owner));
            Assert.Equal("Unknown provider Nada", unknown.Message);
        }

        [Fact]
        public void EjecutarSQLRunsForTheAssignedCompany()
        {
            Login();
            server.AsignaEmpresa(new object[] { "ACME" });
            object dataOut;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1", "ACME" }, (object[])dataOut);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void BasicCallsAnswerForTheSessionsUserAndCompany()
        {
            Login();
            server.AsignaEmpresa(new object[] { "ACME" });
            object dataOut;
            Assert.Equal(0, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "ana", "ACME", 1 }, (object[])dataOut);
            server.BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "p", "U", "ana", out dataOut);
            // Each path is company/type/user/program?params, so ACME, U, ana, NM01 and p give
            // ACME/U/ana/NM01?p.
            Assert.Equal(new object[] { "ACME/U/ana/NM01?p", "ACME/U/ana/NM02?p" }, (object[])dataOut);
            Assert.Equal(2, server.GenerarRMT(new object[] { "r1", "r2" }));
            server.ActualizarSalidas("NM01");
            Assert.Throws<COMException>(() => server.ActualizarSalidas(""));
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ReconnectLogsInAgainAndRetries()
        {
            Login();
            // The new host opens a new session with no login, so the next call succeeds only if
            // KNmGrutu logs in again and retries.
            host.Abort();
            host = AppServer.Program.Start(port);
            object dataOut;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal("select 1", ((object[])dataOut)[0]);
        }

        [Fact]
        public void CallAfterDisposeIsACOMException()
        {
            Login();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
