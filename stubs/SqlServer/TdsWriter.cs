// SQL Server stand-in: builds the TDS 7.4 tokens of one server response (MS-TDS 2.2.7) and sends
// them to the client in packets of the negotiated size.
using System;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    public sealed class TdsWriter
    {
        public const ushort DoneFinal = 0x00, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        public const ushort CommandSelect = 0xC1, CommandOther = 0xC3;
        // Latin1_General_CI_AS, the collation announced at login and given to every string column.
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream _buffer = new MemoryStream();

        public void Byte(byte value) { _buffer.WriteByte(value); }
        public void Bytes(byte[] value) { _buffer.Write(value, 0, value.Length); }
        public void UInt16(int value) { Bytes(BitConverter.GetBytes((ushort)value)); }
        public void Int32(int value) { Bytes(BitConverter.GetBytes(value)); }
        public void Int64(long value) { Bytes(BitConverter.GetBytes(value)); }

        /// <summary>A B_VARCHAR: a length in characters in one byte, then UCS-2 text.</summary>
        public void BVarChar(string value)
        {
            if (value.Length > 255)
            {
                value = value.Substring(0, 255);
            }
            Byte((byte)value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public void UsVarChar(string value)
        {
            UInt16(value.Length);
            Bytes(Encoding.Unicode.GetBytes(value));
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            byte[] body = Encoding.Unicode.GetBytes(newValue + oldValue);
            Byte(0xE3);
            UInt16(3 + body.Length);
            Byte(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        public void EnvChangeBinary(byte type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3);
            UInt16(3 + newValue.Length + oldValue.Length);
            Byte(type);
            Byte((byte)newValue.Length);
            Bytes(newValue);
            Byte((byte)oldValue.Length);
            Bytes(oldValue);
        }

        public void LoginAck(string programName)
        {
            Byte(0xAD);
            UInt16(1 + 4 + 1 + programName.Length * 2 + 4);
            Byte(1);
            Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(programName);
            Bytes(new byte[] { 11, 0, 0, 0 });
        }

        public void Error(int number, byte severity, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            Byte(0xAA);
            UInt16(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4);
            Int32(number);
            // State is always 1, the server and procedure names below go out empty, and the line
            // number is always 1. SQL Server sends its own server name and the line of the failing
            // statement.
            Byte(1);
            Byte(severity);
            UsVarChar(message);
            BVarChar(string.Empty);
            BVarChar(string.Empty);
            Int32(1);
        }

        public void Done(byte token, ushort status, ushort command, long rows)
        {
            Byte(token);
            UInt16(status);
            UInt16(command);
            Int64(rows);
        }

        public void ReturnStatus(int value)
        {
            Byte(0x79);
            Int32(value);
        }

        /// <summary>COLMETADATA for the columns' .NET types, as ColumnKinds chose them.</summary>
        public void ColumnMetadata(string[] names, ColumnKind[] kinds)
        {
            Byte(0x81);
            UInt16(names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                Int32(0);
                // Flags 0x0001 with user type 0 mark every column nullable, whatever the source
                // allows. SQL Server reports each column's real nullability.
                UInt16(0x0001);
                ColumnKind kind = kinds[i];
                Byte(kind.Type);
                switch (kind.Type)
                {
                    case 0x26: case 0x68: case 0x6D: case 0x24:
                        Byte(kind.Length);
                        break;
                    case 0x6A:
                        // Length 17 and precision 38 are the same for every decimal column. SQL
                        // Server sends the column's declared precision and the length that
                        // precision needs.
                        Byte(17);
                        Byte(38);
                        Byte(kind.Scale);
                        break;
                    case 0x2A:
                        Byte(7);
                        break;
                    case 0xA5:
                        UInt16(0xFFFF);
                        break;
                    default:
                        // Every type not listed above, strings included, is described as
                        // nvarchar(max): length 0xFFFF, sent as PLP. Binary columns likewise
                        // become varbinary(max). SQL Server gives each column's declared maximum
                        // length.
                        UInt16(0xFFFF);
                        Bytes(Collation);
                        break;
                }
                BVarChar(names[i]);
            }
        }

        public void Row(object[] values, ColumnKind[] kinds)
        {
            Byte(0xD1);
            for (int i = 0; i < values.Length; i++)
            {
                Value(values[i], kinds[i]);
            }
        }

        private void Value(object value, ColumnKind kind)
        {
            bool isNull = value == null || value is DBNull;
            switch (kind.Type)
            {
                case 0x26:
                    Byte(isNull ? (byte)0 : kind.Length);
                    if (isNull) return;
                    long integer = Convert.ToInt64(value);
                    Bytes(BitConverter.GetBytes(integer).AsSpan(0, kind.Length).ToArray());
                    return;
                case 0x68:
                    Byte(isNull ? (byte)0 : (byte)1);
                    if (!isNull) Byte((bool)value ? (byte)1 : (byte)0);
                    return;
                case 0x6D:
                    Byte(isNull ? (byte)0 : kind.Length);
                    if (isNull) return;
                    Bytes(kind.Length == 4 ? BitConverter.GetBytes(Convert.ToSingle(value)) : BitConverter.GetBytes(Convert.ToDouble(value)));
                    return;
                case 0x24:
                    Byte(isNull ? (byte)0 : (byte)16);
                    if (!isNull) Bytes(((Guid)value).ToByteArray());
                    return;
                case 0x6A:
                    Byte(isNull ? (byte)0 : (byte)17);
                    if (!isNull) Decimal((decimal)value, kind.Scale);
                    return;
                case 0x2A:
                    Byte(isNull ? (byte)0 : (byte)8);
                    if (isNull) return;
                    DateTime time = (DateTime)value;
                    Bytes(BitConverter.GetBytes(time.TimeOfDay.Ticks).AsSpan(0, 5).ToArray());
                    Bytes(BitConverter.GetBytes((int)(time.Date.Ticks / TimeSpan.TicksPerDay)).AsSpan(0, 3).ToArray());
                    return;
                case 0xA5:
                    PartiallyLengthPrefixed(isNull ? null : (byte[])value);
                    return;
                default:
                    PartiallyLengthPrefixed(isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                    return;
            }
        }

        /// <summary>Sign byte, then the unscaled value at the column's scale in 16 bytes.</summary>
        private void Decimal(decimal value, byte scale)
        {
            int[] bits = decimal.GetBits(value);
            int valueScale = (bits[3] >> 16) & 0xFF;
            BigInteger magnitude = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            magnitude *= BigInteger.Pow(10, scale - valueScale);
            Byte(value < 0 ? (byte)0 : (byte)1);
            byte[] digits = new byte[16];
            byte[] raw = magnitude.ToByteArray();
            Array.Copy(raw, digits, Math.Min(raw.Length, 16));
            Bytes(digits);
        }

        private void PartiallyLengthPrefixed(byte[] value)
        {
            if (value == null)
            {
                Int64(-1);
                return;
            }
            Int64(value.Length);
            if (value.Length > 0)
            {
                Int32(value.Length);
                Bytes(value);
            }
            Int32(0);
        }

        /// <summary>Sends what was written as packets of type 4, the last one marked end of message.</summary>
        public void Send(Stream stream, int packetSize)
        {
            byte[] data = _buffer.ToArray();
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(packetSize - 8, data.Length - offset);
                bool last = offset + length >= data.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 4;
                packet[1] = last ? (byte)1 : (byte)0;
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                // Bytes 4 and 5 of the header, the SPID, stay zero. SQL Server puts the session's
                // process id there.
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < data.Length);
            stream.Flush();
            _buffer.SetLength(0);
        }
    }

    /// <summary>The TDS type that a result column's .NET type is sent as.</summary>
    public sealed class ColumnKind
    {
        public byte Type;
        public byte Length;
        public byte Scale;

        public static ColumnKind For(Type type, System.Collections.Generic.List<object[]> rows, int column)
        {
            if (type == typeof(short)) return new ColumnKind { Type = 0x26, Length = 2 };
            if (type == typeof(int)) return new ColumnKind { Type = 0x26, Length = 4 };
            if (type == typeof(long)) return new ColumnKind { Type = 0x26, Length = 8 };
            if (type == typeof(byte)) return new ColumnKind { Type = 0x26, Length = 1 };
            if (type == typeof(bool)) return new ColumnKind { Type = 0x68, Length = 1 };
            if (type == typeof(float)) return new ColumnKind { Type = 0x6D, Length = 4 };
            if (type == typeof(double)) return new ColumnKind { Type = 0x6D, Length = 8 };
            if (type == typeof(Guid)) return new ColumnKind { Type = 0x24, Length = 16 };
            if (type == typeof(DateTime)) return new ColumnKind { Type = 0x2A };
            if (type == typeof(byte[])) return new ColumnKind { Type = 0xA5 };
            if (type == typeof(decimal))
            {
                // PostgreSQL's numeric may carry a different scale in each row: the column takes
                // the largest.
                int scale = 0;
                foreach (object[] row in rows)
                {
                    if (row[column] is decimal value)
                    {
                        scale = Math.Max(scale, (decimal.GetBits(value)[3] >> 16) & 0xFF);
                    }
                }
                return new ColumnKind { Type = 0x6A, Scale = (byte)scale };
            }
            return new ColumnKind { Type = 0xE7 };
        }
    }
}
