/*
 * Tests how a KNmRnoco connects to, and logs in at, the server that Servidor hosts on port 18741.
 * The tests cover where Set_Appserver sends calls, what ProgramLogin hands back on a good and a
 * bad password, how a call without a login fails, and what Dispose does.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using AppServer;
using Xunit;

namespace AppServerGateway.Tests
{
    public class ConexionTests : Servidor
    {
        public ConexionTests() : base(18741)
        {
        }

        [Fact]
        public void Set_Appserver_LlevaLasLlamadasAlServidorIndicado()
        {
            var salida = new StringWriter();
            // A second host on another port, with its own writer, so the login's trace shows which
            // server received it.
            var otro = new AppServerHost(18745, "usuario", "clave", salida);
            otro.Open();
            try
            {
                Knm.Set_Appserver("localhost", "18745");
                Ingresar();
                Assert.Contains("ProgramLogin", salida.ToString());
                // Salida is the base class's writer for port 18741, and the redirected login must
                // not appear there.
                Assert.DoesNotContain("ProgramLogin", Salida.ToString());
            }
            finally
            {
                // Aborting inside finally frees port 18745 even when an assertion above fails.
                otro.Abort();
            }
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosOElMotivo()
        {
            object dataOut;
            string txtError;
            Assert.Equal(0, Ingresar("clave", out dataOut, out txtError));
            Assert.Equal(new object[] { "usuario" }, (object[])dataOut);

            Assert.Equal(1, Ingresar("mala", out dataOut, out txtError));
            Assert.Equal("Usuario o clave no válidos", txtError);
        }

        [Fact]
        public void LlamadaSinIngreso_LlegaComoCOMExceptionConElMensajeDelServidor()
        {
            // The server's refusal of a call made before any login is expected as a COMException
            // that carries the server's own text.
            var ex = Assert.Throws<COMException>(() => Knm.BuscarFechaServidor());
            Assert.Contains("La sesión no ha ingresado", ex.Message);
        }

        [Fact]
        public void Dispose_NoHaceNadaSinConexionYCierraElCanal()
        {
            // A KNmRnoco that was never connected is expected to dispose without throwing.
            new KNmRnoco().Dispose();

            Ingresar();
            Knm.Dispose();
            // After Dispose, the closed channel makes every call fail as a COMException.
            Assert.Throws<COMException>(() => Knm.BuscarFechaServidor());
        }
    }
}
