// SQL Server stand-in: reads the parts of a client request (MS-TDS 2.2.6): LOGIN7 fields, ALL_HEADERS
// and RPC parameters, whose TDS types are decoded into .NET values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    public sealed class RpcParameter
    {
        public string Name;
        public object Value;
    }

    public sealed class TdsReader
    {
        private readonly byte[] _data;
        public int Position;

        public TdsReader(byte[] data) { _data = data; }

        public int Length { get { return _data.Length; } }
        public bool AtEnd { get { return Position >= _data.Length; } }
        public byte Byte() { return _data[Position++]; }
        public ushort UInt16() { ushort v = BitConverter.ToUInt16(_data, Position); Position += 2; return v; }
        public int Int32() { int v = BitConverter.ToInt32(_data, Position); Position += 4; return v; }
        public long Int64() { long v = BitConverter.ToInt64(_data, Position); Position += 8; return v; }
        public byte[] Bytes(int count) { byte[] v = new byte[count]; Array.Copy(_data, Position, v, 0, count); Position += count; return v; }
        public string Unicode(int characters) { return Encoding.Unicode.GetString(Bytes(characters * 2)); }

        /// <summary>Skips ALL_HEADERS, whose first four bytes give its whole length.</summary>
        public void SkipAllHeaders()
        {
            Position += BitConverter.ToInt32(_data, Position);
        }

        /// <summary>A LOGIN7 text field given by its offset/length pair at the position named.</summary>
        public string LoginField(int pairPosition)
        {
            int offset = BitConverter.ToUInt16(_data, pairPosition);
            int length = BitConverter.ToUInt16(_data, pairPosition + 2);
            return Encoding.Unicode.GetString(_data, offset, length * 2);
        }

        /// <summary>LOGIN7's password: each byte had its nibbles swapped, then was XORed with 0xA5.</summary>
        public string LoginPassword(int pairPosition)
        {
            int offset = BitConverter.ToUInt16(_data, pairPosition);
            int length = BitConverter.ToUInt16(_data, pairPosition + 2) * 2;
            byte[] clear = new byte[length];
            for (int i = 0; i < length; i++)
            {
                int b = _data[offset + i] ^ 0xA5;
                clear[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }
            return Encoding.Unicode.GetString(clear);
        }

        public List<RpcParameter> Parameters()
        {
            List<RpcParameter> result = new List<RpcParameter>();
            while (!AtEnd && _data[Position] != 0x80 && _data[Position] != 0xFF && _data[Position] != 0xFE)
            {
                RpcParameter parameter = new RpcParameter();
                parameter.Name = Unicode(Byte());
                // The status flags byte is skipped, so a parameter marked for output is read as
                // plain input and no value is sent back for it, unlike SQL Server.
                Byte();
                parameter.Value = TypedValue();
                result.Add(parameter);
            }
            return result;
        }

        /// <summary>TYPE_INFO followed by the value; a NULL of any type comes back as DBNull.</summary>
        private object TypedValue()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x1F: return DBNull.Value;
                case 0x30: return (short)Byte();
                case 0x32: return Byte() != 0;
                case 0x34: return (short)UInt16();
                case 0x38: return Int32();
                case 0x7F: return Int64();
                case 0x3B: return BitConverter.ToSingle(Bytes(4), 0);
                case 0x3E: return BitConverter.ToDouble(Bytes(8), 0);
                case 0x3C: return Money(8);
                case 0x7A: return Money(4);
                case 0x3D: return DateTimeValue(8);
                case 0x3A: return DateTimeValue(4);
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    {
                        Byte();
                        int length = Byte();
                        if (length == 0) return DBNull.Value;
                        return ByteLengthValue(type, length);
                    }
                case 0x6A: case 0x6C:
                    {
                        Byte();
                        Byte();
                        int scale = Byte();
                        int length = Byte();
                        if (length == 0) return DBNull.Value;
                        bool positive = Byte() == 1;
                        byte[] digits = new byte[16];
                        Array.Copy(Bytes(length - 1), digits, length - 1);
                        return new decimal(BitConverter.ToInt32(digits, 0), BitConverter.ToInt32(digits, 4), BitConverter.ToInt32(digits, 8), !positive, (byte)scale);
                    }
                case 0x28:
                    {
                        int length = Byte();
                        if (length == 0) return DBNull.Value;
                        return new DateTime(ThreeByteDays() * TimeSpan.TicksPerDay);
                    }
                case 0x2A:
                    {
                        int scale = Byte();
                        int length = Byte();
                        if (length == 0) return DBNull.Value;
                        byte[] time = new byte[8];
                        Array.Copy(Bytes(length - 3), time, length - 3);
                        long ticks = BitConverter.ToInt64(time, 0);
                        for (int i = scale; i < 7; i++) ticks *= 10;
                        return new DateTime(ThreeByteDays() * TimeSpan.TicksPerDay + ticks);
                    }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    {
                        int maxLength = UInt16();
                        bool text = type != 0xA5 && type != 0xAD;
                        if (text) Bytes(5);
                        byte[] bytes = maxLength == 0xFFFF ? PartiallyLengthPrefixed() : ShortLengthBytes();
                        if (bytes == null) return DBNull.Value;
                        if (!text) return bytes;
                        // Non-Unicode text is decoded as Latin-1 whatever the collation bytes
                        // skipped above say, whereas SQL Server uses the collation's code page.
                        return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
                    }
                default:
                    // Types not listed here, such as xml, sql_variant or table-valued parameters,
                    // are accepted by SQL Server but are rejected here with this exception.
                    throw new NotSupportedException(string.Format("The SQL Server stand-in does not take parameters of TDS type 0x{0:X2}.", type));
            }
        }

        private object ByteLengthValue(byte type, int length)
        {
            switch (type)
            {
                case 0x26:
                    if (length == 1) return (short)Byte();
                    if (length == 2) return (short)UInt16();
                    if (length == 4) return Int32();
                    return Int64();
                case 0x68: return Byte() != 0;
                case 0x6D: return length == 4 ? (object)BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0);
                case 0x6E: return Money(length);
                case 0x6F: return DateTimeValue(length);
                default: return new Guid(Bytes(16));
            }
        }

        private decimal Money(int length)
        {
            if (length == 4) return Int32() / 10000m;
            long high = Int32();
            long low = (uint)Int32();
            return ((high << 32) | low) / 10000m;
        }

        /// <summary>DATETIME: days since 1900-01-01 and 1/300 seconds; SMALLDATETIME: days and minutes.</summary>
        private DateTime DateTimeValue(int length)
        {
            DateTime epoch = new DateTime(1900, 1, 1);
            if (length == 4)
            {
                int days = UInt16();
                return epoch.AddDays(days).AddMinutes(UInt16());
            }
            int dayCount = Int32();
            long threeHundredths = (uint)Int32();
            // The 1/300-second count is rounded to whole milliseconds, so a count of 1 gives
            // (long)(3.33 + 0.5) = 3 ms rather than SQL Server's 3.33 ms.
            return epoch.AddDays(dayCount).AddMilliseconds((long)(threeHundredths / 0.3 + 0.5));
        }

        private long ThreeByteDays()
        {
            byte[] days = Bytes(3);
            return days[0] | (days[1] << 8) | (days[2] << 16);
        }

        private byte[] ShortLengthBytes()
        {
            int length = UInt16();
            return length == 0xFFFF ? null : Bytes(length);
        }

        private byte[] PartiallyLengthPrefixed()
        {
            long total = Int64();
            if (total == -1) return null;
            MemoryStream result = new MemoryStream();
            int chunk;
            while ((chunk = Int32()) != 0)
            {
                result.Write(Bytes(chunk), 0, chunk);
            }
            return result.ToArray();
        }
    }
}
