using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Xunit;

namespace AppServerGateway.Tests
{
    public class ReconexionTests : Servidor
    {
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
            Host = Abrir(Puerto, clave);
        }

        int Ingresos()
        {
            return Regex.Matches(Salida.ToString(), "ProgramLogin").Count;
        }

        [Fact]
        public void ConexionCaida_ReconectaRepiteElIngresoYReintenta()
        {
            int errores, registros;
            Reiniciar("clave");
            Assert.Equal(DBNull.Value, Knm.AS_ApplyUpdates("Turnos", "uno", 0, out errores, ref ownerData));
            Assert.Equal(2, Ingresos());

            Reiniciar("clave");
            object parametros = DBNull.Value;
            Assert.Equal("uno", Knm.AS_GetRecords("Turnos", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal(3, Ingresos());

            Reiniciar("clave");
            object dataOut;
            string error;
            Assert.Equal(0, Knm.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(4, Ingresos());
        }

        [Fact]
        public void IngresoRepetidoRechazado_LlegaComoCOMExceptionConElMotivo()
        {
            Reiniciar("otra");
            int registros;
            object parametros = DBNull.Value;
            var ex = Assert.Throws<COMException>(() => Knm.AS_GetRecords("Turnos", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal("Usuario o clave no válidos", ex.Message);
        }

        [Fact]
        public void ProgramLoginSinServidor_DevuelveCeroConElTextoDelError()
        {
            Host.Abort();
            object dataOut;
            string txtError;
            Assert.Equal(0, Ingresar("clave", out dataOut, out txtError));
            Assert.False(string.IsNullOrEmpty(txtError));
        }

        [Fact]
        public void TiempoAgotado_LlegaComoCOMExceptionConElMensajeDeInactividad()
        {
            Host.Abort();
            var ex = Assert.Throws<COMException>(() => Knm.BuscarFechaServidor());
            Assert.Equal("System.TimeoutException  El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
        }
    }
}
