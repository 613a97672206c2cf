using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text.RegularExpressions;
using AppServer;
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

        /// <summary>
        /// Hosts a server that drops the connection right after it has received a call other than
        /// the login, which it still runs.
        /// </summary>
        void AbrirConCaida()
        {
            Host.Abort();
            Host = new AppServerHost(Puerto, "usuario", "clave", new Escucha(linea =>
            {
                Salida.WriteLine(linea);
                if (!linea.StartsWith("ProgramLogin"))
                    OperationContext.Current.Channel.Abort();
            }));
            Host.Open();
        }

        class Escucha : StringWriter
        {
            readonly Action<string> alEscribir;

            public Escucha(Action<string> alEscribir)
            {
                this.alEscribir = alEscribir;
            }

            public override void WriteLine(string value)
            {
                alEscribir(value);
            }
        }

        int Veces(string operacion)
        {
            return Regex.Matches(Salida.ToString(), operacion).Count;
        }

        [Fact]
        public void ConexionCaida_ReconectaRepiteElIngresoYReintentaLaLectura()
        {
            int errores, registros;
            Knm.AS_ApplyUpdates("Turnos", "uno", 0, out errores, ref ownerData);
            Reiniciar("clave");
            object parametros = DBNull.Value;
            Assert.Equal("uno", Knm.AS_GetRecords("Turnos", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal(2, Veces("ProgramLogin"));
        }

        [Fact]
        public void ConexionCaidaTrasRecibirLaEscritura_ReconectaSinReenviarla()
        {
            AbrirConCaida();
            Knm.Set_Appserver("localhost", Puerto.ToString());
            Ingresar();
            int errores;
            var ex = Assert.Throws<COMException>(() => Knm.AS_ApplyUpdates("Pagos", "uno", 0, out errores, ref ownerData));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
            object dataOut;
            string error;
            ex = Assert.Throws<COMException>(() => Knm.EjecutarSQL(new object[] { "INSERT" }, out dataOut, out error));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);

            Assert.Equal(1, Veces("AS_ApplyUpdates"));
            Assert.Equal(1, Veces("EjecutarSQL"));
            Assert.Equal(4, Veces("ProgramLogin"));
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
        public void ProgramLoginSinServidor_DevuelveUnoConElTextoDelError()
        {
            Host.Abort();
            object dataOut;
            string txtError;
            Assert.Equal(1, Ingresar("clave", out dataOut, out txtError));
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
