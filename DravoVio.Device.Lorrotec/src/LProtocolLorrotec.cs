/*
 * Speaks the device's UDP command protocol through one LCommSocket. Each request is a byte frame
 * made of a command code, a type code, a payload and a trailing big-endian 16-bit checksum, and
 * every reply is checked against the same checksum before its bytes are read. Parameter reads and
 * writes are split into frames of at most MAX_FRAME_VARS variables, and the returned index-value
 * pairs are written back into the matching variables. Hostname must be set before Connect, and
 * Disconnect clears the password level.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using DravoVio.Comm;

namespace DravoVio.Device.Lorrotec
{
	class LProtocolLorrotec : LProtocolIF
	{
		int _passLevel;
		public LCommSocket _udp;

		#region Properties

		/// <summary>
		/// The protocol talks only through _udp; this property throws on both get and set.
		/// </summary>
		public LCommIF Comm
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public string Hostname
		{
			get
			{
				return _udp.Host;
			}
			set
			{
				_udp.Host = value;
			}
		}

		public int PassLevel
		{
			get { return _passLevel; }
			set { _passLevel = value; }
		}

		#endregion
		public LProtocolLorrotec()
		{
			_udp = new LCommSocket
			{
				Host = "LORROTEC",
				Port = LConstantLorrotec.UDP_PORT,
				Timeout = LConstantLorrotec.UDP_TIMEOUT
			};
			_passLevel = 0;
		}

		#region LProtocolIF Members

		public int Connect()
		{
			if (_udp.Connect() != LCommSocket.CommError.SUCCESS)
				return -1;

			return 0;
		}

		public void Disconnect()
		{
			_udp.Close();
			_passLevel = 0;
		}

		public bool IsConnected()
		{
			return _udp.IsConnected();
		}
		#endregion

		#region Lorrotec Mode Command

		// 0x0C: read command header code
		// 0x0D: write command header code
		// 0x0D: GetSoftVersion
		// 0x0C: GetSerialNumber
		// 0x0E: SendPassword
		// 0x0B: SaveFlash

		public int GetSoftVersion(out string result)
		{
			// The two zero bytes only reserve room for the checksum that FillCheckSum writes over
			// them.
			byte[] send = new byte[] { LConstantLorrotec.CMD_GET, LConstantLorrotec.TYPE_VER, 0, 0 };
			FillCheckSum(send);

			result = string.Empty;
			byte[] data;
			if (_udp.SendRecv(send, out data) != LCommSocket.CommError.SUCCESS)
				return -1;
			if (!ValidateData(data))
				return -1;

			// The reply text runs from byte 3 up to the first zero byte or the checksum, with each
			// byte cast straight to a char.
			for (int i = 3; i < data.Length - 2; i++)
			{
				if (data[i] == 0)
					break;
				result += (char)data[i];
			}

			return 0;
		}

		public int GetSerialNumber(out string result)
		{
			byte[] send = new byte[] { LConstantLorrotec.CMD_GET, LConstantLorrotec.TYPE_SERIAL, 0, 0 };
			FillCheckSum(send);

			result = string.Empty;
			byte[] data;
			if (_udp.SendRecv(send, out data) != LCommSocket.CommError.SUCCESS)
				return -1;
			if (!ValidateData(data))
				return -1;

			for (int i = 3; i < data.Length - 2; i++)
			{
				if (data[i] == 0)
					break;
				result += (char)data[i];
			}

			return 0;
		}

		public int SendPassword(string password, out int result)
		{
			// Encoding.ASCII replaces non-ASCII characters with '?'. The frame is command, type,
			// length, password bytes, then checksum.
			byte[] pass = Encoding.ASCII.GetBytes(password);

			byte[] send = new byte[5 + pass.Length];
			send[0] = LConstantLorrotec.CMD_SET;
			send[1] = LConstantLorrotec.TYPE_PASS;
			send[2] = (byte)pass.Length;
			Array.Copy(pass, 0, send, 3, pass.Length);
			FillCheckSum(send);

			byte[] data;
			if (_udp.SendRecv(send, out data) != LCommSocket.CommError.SUCCESS)
			{
				result = 0;
				return -1;
			}
			if (!ValidateData(data))
			{
				result = 0;
				return -1;
			}

			// Byte 2 of the reply is returned as the result; PassLevel is not changed here.
			result = data[2];
			return 0;
		}

		public int SendSaveFlash(out int result)
		{
			byte[] send = new byte[4];
			send[0] = LConstantLorrotec.CMD_SET;
			send[1] = LConstantLorrotec.TYPE_FLASH;
			FillCheckSum(send);

			byte[] data;
			if (_udp.SendRecv(send, out data) != LCommSocket.CommError.SUCCESS)
			{
				result = 0;
				return -1;
			}
			if (!ValidateData(data))
			{
				result = 0;
				return -1;
			}
			result = data[2];

			return	0;
		}

		#region Parameter Command

		/// <summary>
		/// Sends one frame per chunk: with a limit of 10, 25 variables go as 10, 10 and 5. It stops
		/// at the first failing frame, and earlier chunks stay updated. An empty list sends nothing
		/// and returns 0.
		/// </summary>
		public int GetParam(List<LVarLorrotec> vars)
		{
			var varOffset = 0;
			while (varOffset < vars.Count)
			{
				var varLength = Math.Min(vars.Count - varOffset, LConstantLorrotec.MAX_FRAME_VARS);
				var rtn = GetParam(vars, varOffset, varLength);
				if (rtn != 0) return rtn;
				varOffset += varLength;
			}
			return 0;
		}

		public int SetParam(List<LVarLorrotec> vars)
		{
			var varOffset = 0;
			while (varOffset < vars.Count)
			{
				var varLength = Math.Min(vars.Count - varOffset, LConstantLorrotec.MAX_FRAME_VARS);
				var rtn = SetParam(vars, varOffset, varLength);
				if (rtn != 0) return rtn;
				varOffset += varLength;
			}
			return 0;
		}

		public int GetModbus(LVarLorrotec var)
		{
			byte[] send = new byte[6];
			send[0] = LConstantLorrotec.CMD_GET;
			send[1] = LConstantLorrotec.TYPE_MODBUS;
			// The 16-bit variable index goes high byte first, followed by the checksum.
			ushort index = LVarLorrotec.GetVarIndex(var.Name);
			send[2] = (byte)((index >> 8) & 0xff);
			send[3] = (byte)(index & 0xff);
			FillCheckSum(send);

			byte[] data;
			if (_udp.SendRecv(send, out data) != LCommSocket.CommError.SUCCESS)
				return -1;
			if (!ValidateData(data))
				return -1;

			var.ChangedByModbus = data[2];
			return 0;
		}

		public int SetModbus(LVarLorrotec var)
		{
			byte[] send = new byte[7];
			send[0] = LConstantLorrotec.CMD_SET;
			send[1] = LConstantLorrotec.TYPE_MODBUS;
			ushort index = LVarLorrotec.GetVarIndex(var.Name);
			send[2] = (byte)((index >> 8) & 0xff);
			send[3] = (byte)(index & 0xff);
			send[4] = (byte)var.ChangedByModbus;
			FillCheckSum(send);

			byte[] data;
			if (_udp.SendRecv(send, out data) != LCommSocket.CommError.SUCCESS)
				return -1;
			if (!ValidateData(data))
				return -1;

			// The flag echoed in the reply replaces the local one.
			var.ChangedByModbus = data[2];
			return 0;
		}

		#endregion
		#region Privates

		int GetParam(List<LVarLorrotec> vars, int varOffset, int varLength)
		{
			// The frame size is 3 header bytes, 2 bytes per index and 2 checksum bytes, so two
			// variables take 9 bytes.
			byte[] send = new byte[3 + varLength * 2 + 2];
			send[0] = LConstantLorrotec.CMD_GET;
			send[1] = LConstantLorrotec.TYPE_VAR;
			send[2] = (byte)varLength;

			int i = 3;
			for (int j = 0; j < varLength; j++)
			{
				var var = vars[varOffset + j];
				ushort index = LVarLorrotec.GetVarIndex(var.Name);
				send[i++] = (byte)((index >> 8) & 0xff);
				send[i++] = (byte)(index & 0xff);
			}
			FillCheckSum(send);

			byte[] data;
			if (_udp.SendRecv(send, out data) != LCommSocket.CommError.SUCCESS)
				return -1;
			if (!ValidateData(data))
				return -1;
				
			UpdateParamValue(vars, varOffset, varLength, data, 3, data.Length - 2);
			return 0;
		}

		int SetParam(List<LVarLorrotec> vars, int varOffset, int varLength)
		{
			// Each variable takes 4 bytes: its index, then its raw 16-bit value from GetValU16,
			// both high byte first.
			byte[] send = new byte[3 + varLength * 4 + 2];
			send[0] = LConstantLorrotec.CMD_SET;
			send[1] = LConstantLorrotec.TYPE_VAR;
			send[2] = (byte)varLength;

			int i = 3;
			for (int j = 0; j < varLength; j++)
			{
				var var = vars[varOffset + j];
				ushort index = LVarLorrotec.GetVarIndex(var.Name);
				send[i++] = (byte)((index >> 8) & 0xff);
				send[i++] = (byte)(index & 0xff);
				index = var.GetValU16();
				send[i++] = (byte)((index >> 8) & 0xff);
				send[i++] = (byte)(index & 0xff);
			}
			FillCheckSum(send);

			byte[] data;
			if (_udp.SendRecv(send, out data) != LCommSocket.CommError.SUCCESS)
				return -1;
			if (!ValidateData(data))
				return -1;
				
			UpdateParamValue(vars, varOffset, varLength, data, 3, data.Length - 2);
			return 0;
		}

		void UpdateParamValue(List<LVarLorrotec> vars, int varOffset, int varLength, byte[] data, int dataOffset, int dataLength)
		{
			// dataLength is an end position, not a count. Records are 4 bytes (index, then value)
			// and are read while a whole one fits. A 13-byte reply ends at 11, which gives records
			// at offsets 3 and 7.
			for (; dataOffset < dataLength - 3; dataOffset += 4)
			{
				int varIndex = (data[dataOffset] << 8) | data[dataOffset + 1];
				ushort value = (ushort)((data[dataOffset + 2] << 8) | data[dataOffset + 3]);
				string varName = LVarLorrotec.GetVarName(varIndex);
				// search var
				for (int i = varOffset + varLength - 1; i >= varOffset; i--)
				{
					var var = vars[i];
					if (var.Name == varName)
					{
						var.SetValU16(value);
						break;
					}
				}
			}
		}

		#endregion
		#region check sum

		/// <summary>
		/// Computes the one's-complement sum of big-endian 16-bit words, with an odd last byte
		/// added as the low byte. For 12 34 FF FF: 0x1234 + 0xFFFF = 0x11233, folded to 0x1234,
		/// inverted to 0xEDCB. A range past the array end yields 0.
		/// </summary>
		static ushort CalCheckSum(byte[] data, ushort begin, ushort length)
		{
			if (data == null || begin + length > data.Length)
				return 0;

			uint sum = 0;
			while (length > 1)
			{
				sum += (uint)(((data[begin] << 8) & 0xFF00) + data[begin + 1]);
				length -= 2;
				begin += 2;
			}
			if (length > 0)
				sum += data[begin];
			
			while ((sum >> 16) != 0)
			{
				sum = (sum & 0xFFFF) + (sum >> 16);
			}
			return (ushort)(~sum);
		}

		static void FillCheckSum(byte[] data)
		{
			// The sum covers all but the last two bytes, which then receive the result high byte
			// first. Every frame must therefore be allocated two bytes longer than its content.
			ushort cs = CalCheckSum(data, 0, (ushort)(data.Length - 2));
			data[data.Length - 2] = (byte)((cs >> 8) & 0xff);
			data[data.Length - 1] = (byte)(cs & 0xff);
		}

		static bool ValidateData(byte[] data)
		{
			// A reply is accepted only if its trailing two bytes equal the checksum of the rest.
			if (data == null || data.Length < 3)
				return false;

			ushort cs0 = (ushort)((data[data.Length - 2] << 8) | data[data.Length - 1]);
			ushort cs1 = CalCheckSum(data, 0, (ushort)(data.Length - 2));
			if (cs0 == cs1)
				return true;
			else
				return false;
		}

		#endregion

		#endregion
	}
}
