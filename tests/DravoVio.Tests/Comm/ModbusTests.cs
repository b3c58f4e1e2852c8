/*
 * Runs `LCommModbusTCP` against StandIn's Modbus server using the synchronous calls. `Connect()`
 * opens the link, checks the `CONNECTED` state and hooks `OnException`, which appends each failure
 * to `_exceptions` as [unit, function, exception code]. Successful tests write, then read back,
 * and require `_exceptions` to stay empty. Failure tests require the out buffer to be set to null
 * and exactly one recorded exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DravoVio.Comm;
using Xunit;

namespace DravoVio.Tests.Comm
{
    /// <summary>
    /// LCommModbusTCP against the stand-in: registers (FC03/FC16), file records (FC20/FC21) and
    /// the failures reported through OnException.
    /// </summary>
    public class ModbusTests : StandInTest
    {
        /// <summary>
        /// Each entry is three bytes in the order the handler builds them: unit, function code,
        /// exception code.
        /// </summary>
        private readonly List<byte[]> _exceptions = new List<byte[]>();

        private LCommModbusTCP Connect()
        {
            LCommModbusTCP modbus = new LCommModbusTCP();
            // The first handler argument is ignored, and only unit, function and code are kept.
            modbus.OnException += (id, unit, function, exception) => _exceptions.Add(new[] { unit, function, exception });
            modbus.Info.RemoteHost = Host;
            modbus.Info.RemotePort = (ushort)StandIn.ServeModbus();
            Assert.True(modbus.OpenConnect());
            Assert.Equal(ConnState.CONNECTED, modbus.Info.State);
            return modbus;
        }

        [Fact]
        public void Registers_WrittenThenReadBack()
        {
            LCommModbusTCP modbus = Connect();
            // Four bytes make two 16-bit registers, 0x012C and 0xFFFE, written from register 2010.
            byte[] values = { 0x01, 0x2C, 0xFF, 0xFE };
            byte[] result = new byte[8];
            byte[] data = new byte[4];

            modbus.WriteSync(2010, values, ref result);
            modbus.ReadSync(2010, 2, ref data);

            // The first two reply bytes must add up to the register count, 4 / 2 = 2, as a
            // big-endian 0x0002 does.
            Assert.Equal(values.Length / 2, result[0] + result[1]);
            Assert.Equal(values, data);
            Assert.Empty(_exceptions);
        }

        // A text record: 21 bytes in 11 registers, the last byte padded with zero.
        [Fact]
        public void FileRecord_WrittenThenReadBack()
        {
            LCommModbusTCP modbus = Connect();
            byte[] text = Encoding.ASCII.GetBytes("Genset 1 running     ");
            byte[] result = new byte[2];
            // The buffer is sized for up to 20 bytes per register plus 2. The read replaces it
            // with exactly what came back.
            byte[] data = new byte[20 * 11 + 2];

            // File 116, record 2, 11 registers: 22 bytes, holding the 21-byte text plus one zero
            // pad byte.
            modbus.WriteFileRecordSync(116, 2, 11, text, ref result);
            modbus.ReadFileRecordSync(116, 2, 11, ref data);

            Assert.NotNull(result);
            // The read reply starts with the Modbus FC20 sub-response length, 1 + 22 = 23, and
            // reference type 6, followed by the 22 data bytes.
            Assert.Equal(new byte[] { 23, 6 }.Concat(text).Concat(new byte[1]), data);
            Assert.Empty(_exceptions);
        }

        [Fact]
        public void ExceptionReply_ReachesOnException()
        {
            LCommModbusTCP modbus = Connect();
            byte[] data = new byte[20 * 6 + 2];

            // StandIn answers file 97 with a Modbus exception. The read then sets `data` to null
            // and reports unit 1, function 20, code 2 through `OnException`.
            modbus.ReadFileRecordSync(97, 0, 6, ref data);

            Assert.Null(data);
            Assert.Equal(new[] { new byte[] { 1, 20, 2 } }, _exceptions);
        }

        [Fact]
        public void LostLink_Raises254()
        {
            LCommModbusTCP modbus = Connect();
            // Stopping StandIn after the connect leaves the client a dead link, so the next read
            // fails.
            StandIn.Dispose();
            byte[] data = new byte[2];

            modbus.ReadSync(2010, 1, ref data);

            Assert.Null(data);
            // The lost link is reported as `EXC_CONNECTION_LOST` against the function that was
            // attempted, 3 for the register read.
            Assert.Equal(new[] { new byte[] { 1, 3, LCommModbusTCP.EXC_CONNECTION_LOST } }, _exceptions);
        }
    }
}
