/*
 * Tests how KNmRnoco behaves when its connection to the server on port 18744 drops. Reiniciar
 * aborts the host and opens a new one on the same port, and Ingresos counts the logins in the
 * shared trace. The tests expect a dropped call to reconnect and log in again with the last user
 * and password. A read is then repeated, a write is not, and a refused repeat login or an
 * unreachable server ends as a COMException or a failed login.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Xunit;

namespace AppServerGateway.Tests
{
    public class ReconexionTests : Servidor
    {
        const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        object ownerData = "";

        public ReconexionTests() : base(18744)
        {
            Ingresar();
        }

        /// <summary>
        /// Drops the connection: the server's host is aborted and a new one listens on the same port.
        /// </summary>
        void Reiniciar(string clave)
        {
            Host.Abort();
            // Abrir writes to the same Salida, so the trace and the login count span every host
            // that has been opened.
            Host = Abrir(Puerto, clave);
        }

        int Ingresos()
        {
            return Regex.Matches(Salida.ToString(), "ProgramLogin").Count;
        }

        /// <summary>
        /// A write is not sent again after the reconnect, because the server may already have run it
        /// before the connection dropped.
        /// </summary>
        [Fact]
        public void ConexionCaida_ReconectaRepiteElIngresoYReintentaSoloLaLectura()
        {
            int errores, registros;
            Reiniciar("clave");
            var ex = Assert.Throws<COMException>(() => Knm.AS_ApplyUpdates("Turnos", "uno", 0, out errores, ref ownerData));
            // The write is not repeated. The expected message is the exception's type name
            // followed directly by the inactivity text, whereas the later cases expect two spaces
            // between them.
            Assert.Equal("System.TimeoutException" + Inactividad, ex.Message);
            // Two logins: the one from the constructor and the repeat after the reconnect.
            Assert.Equal(2, Ingresos());

            Knm.AS_ApplyUpdates("Turnos", "uno", 0, out errores, ref ownerData);
            Reiniciar("clave");
            object parametros = DBNull.Value;
            // The read is retried after the reconnect and returns the one record applied before
            // the drop, which brings the count to 3 logins.
            Assert.Equal("uno", Knm.AS_GetRecords("Turnos", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal(3, Ingresos());

            Reiniciar("clave");
            object dataOut;
            string error;
            ex = Assert.Throws<COMException>(() => Knm.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal("System.TimeoutException  " + Inactividad, ex.Message);
            Assert.Equal(4, Ingresos());
            // The fourth login happened, but EjecutarSQL never reached the server's trace, so it
            // was not sent again.
            Assert.DoesNotContain("EjecutarSQL", Salida.ToString());
        }

        [Fact]
        public void IngresoRepetidoRechazado_LlegaComoCOMExceptionConElMotivo()
        {
            // The new host accepts only "otra", so the repeat login with "clave" is refused, and
            // its reason is expected as the exception message.
            Reiniciar("otra");
            int registros;
            object parametros = DBNull.Value;
            var ex = Assert.Throws<COMException>(() => Knm.AS_GetRecords("Turnos", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal("Usuario o clave no válidos", ex.Message);
        }

        [Fact]
        public void ProgramLoginSinServidor_DevuelveUnoConElTextoDelError()
        {
            // Nothing listens on the port after this, since no new host is opened.
            Host.Abort();
            object dataOut;
            string txtError;
            // With no server, ProgramLogin is expected to return 1 and put the error's text in
            // txtError instead of throwing.
            Assert.Equal(1, Ingresar("clave", out dataOut, out txtError));
            Assert.False(string.IsNullOrEmpty(txtError));
        }

        [Fact]
        public void TiempoAgotado_LlegaComoCOMExceptionConElMensajeDeInactividad()
        {
            Host.Abort();
            var ex = Assert.Throws<COMException>(() => Knm.BuscarFechaServidor());
            // A call with no server to reach is expected as a COMException with the inactivity
            // text.
            Assert.Equal("System.TimeoutException  " + Inactividad, ex.Message);
        }
    }
}
