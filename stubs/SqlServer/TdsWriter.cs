// Stand-in for Microsoft SQL Server: writes TDS tokens (little-endian) and typed column values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Appends little-endian TDS tokens to an in-memory buffer that TdsSession sends as one
    /// response. TdsReader walks a received message from a given offset. It decodes RPC parameter
    /// values only for the types it handles and throws on any other.
    /// </summary>
    internal sealed class TdsWriter
    {
        /// <summary>SQL_Latin1_General_CP1_CI_AS: the server collation, sent at login and with each text column.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        /// <summary>Day zero of the TDS datetime type.</summary>
        public static readonly DateTime BaseDate = new DateTime(1900, 1, 1);
        private readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray() { return buffer.ToArray(); }
        public void Byte(int b) { buffer.WriteByte((byte)b); }
        public void Bytes(byte[] b) { buffer.Write(b, 0, b.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void UShortBE(int v) { Byte(v >> 8); Byte(v); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }

        public void BVarChar(string s)
        {
            Byte(s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue, bool chars)
        {
            Byte(0xE3);
            UShort(3 + newValue.Length + oldValue.Length);
            Byte(type);
            Byte(chars ? newValue.Length / 2 : newValue.Length);
            Bytes(newValue);
            Byte(chars ? oldValue.Length / 2 : oldValue.Length);
            Bytes(oldValue);
        }

        public void Done(byte token, int status, int command, long count)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(count);
        }

        public void Columns(List<ResultColumn> columns)
        {
            Byte(0x81);
            UShort(columns.Count);
            foreach (ResultColumn c in columns)
            {
                Int(0);
                // Every column is flagged nullable with user type 0, whatever the table declares;
                // SQL Server reports each column's own nullability.
                UShort(0x0001);
                switch (c.Kind)
                {
                    case ColumnKind.Int: Byte(0x26); Byte(4); break;
                    case ColumnKind.BigInt: Byte(0x26); Byte(8); break;
                    case ColumnKind.Bit: Byte(0x68); Byte(1); break;
                    case ColumnKind.DateTime: Byte(0x6F); Byte(8); break;
                    // Decimals always report precision 38, and text columns always report 8000
                    // bytes or max. SQL Server sends the declared precision and length instead.
                    case ColumnKind.Decimal: Byte(0x6A); Byte(17); Byte(38); Byte(c.Scale); break;
                    default: Byte(0xE7); UShort(c.Max ? 0xFFFF : 8000); Bytes(Collation); break;
                }
                BVarChar(c.Name);
            }
        }

        public void Row(List<ResultColumn> columns, object[] row)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++)
            {
                Value(columns[i], row[i]);
            }
        }

        private void Value(ResultColumn c, object v)
        {
            if (c.Kind == ColumnKind.NVarChar)
            {
                if (c.Max)
                {
                    if (v == null) { Long(-1); return; }
                    byte[] text = Encoding.Unicode.GetBytes((string)v);
                    Long(text.Length);
                    if (text.Length > 0) { Int(text.Length); Bytes(text); }
                    Int(0);
                    return;
                }
                if (v == null) { UShort(0xFFFF); return; }
                byte[] s = Encoding.Unicode.GetBytes((string)v);
                UShort(s.Length);
                Bytes(s);
                return;
            }
            if (v == null) { Byte(0); return; }
            switch (c.Kind)
            {
                case ColumnKind.Int: Byte(4); Int((int)v); break;
                case ColumnKind.BigInt: Byte(8); Long((long)v); break;
                case ColumnKind.Bit: Byte(1); Byte((bool)v ? 1 : 0); break;
                case ColumnKind.DateTime:
                    DateTime d = (DateTime)v;
                    int days = (d.Date - BaseDate).Days;
                    long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    Byte(8); Int(days); Int((int)(uint)ticks);
                    break;
                case ColumnKind.Decimal:
                    decimal m = Math.Round((decimal)v, c.Scale);
                    BigInteger n = new BigInteger(Math.Abs(m) * (decimal)Math.Pow(10, c.Scale));
                    byte[] magnitude = new byte[16];
                    byte[] raw = n.ToByteArray();
                    Array.Copy(raw, magnitude, Math.Min(raw.Length, 16));
                    Byte(17); Byte(m < 0 ? 0 : 1); Bytes(magnitude);
                    break;
            }
        }
    }

    internal sealed class TdsReader
    {
        private readonly byte[] data;
        private int pos;

        public TdsReader(byte[] data, int pos)
        {
            this.data = data;
            this.pos = pos;
        }

        public bool End { get { return pos >= data.Length; } }
        public byte Byte() { return data[pos++]; }
        public int UShort() { int v = BitConverter.ToUInt16(data, pos); pos += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(data, pos); pos += 4; return v; }
        public long Long() { long v = BitConverter.ToInt64(data, pos); pos += 8; return v; }

        public byte[] Take(int n)
        {
            byte[] b = new byte[n];
            Buffer.BlockCopy(data, pos, b, 0, n);
            pos += n;
            return b;
        }

        public string Unicode(int chars)
        {
            return Encoding.Unicode.GetString(Take(chars * 2));
        }

        /// <summary>Reads TYPE_INFO and the value of an RPC parameter; null for a NULL value.</summary>
        public object TypedValue()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6F:
                    {
                        Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        byte[] b = Take(len);
                        if (type == 0x68) return b[0] != 0;
                        if (type == 0x6F) return TdsWriter.BaseDate.AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (double)TimeSpan.TicksPerSecond / 300));
                        return (long)BitConverter.ToInt32(b, 0);
                    }
                case 0x6C:
                    {
                        Byte();
                        Byte();
                        int scale = Byte();
                        int len = Byte();
                        if (len == 0) return null;
                        int sign = Byte();
                        byte[] magnitude = Take(len - 1);
                        byte[] unsigned = new byte[magnitude.Length + 1];
                        Array.Copy(magnitude, unsigned, magnitude.Length);
                        decimal value = (decimal)new BigInteger(unsigned) / (decimal)Math.Pow(10, scale);
                        return sign == 0 ? -value : value;
                    }
                case 0xA7: case 0xE7:
                    {
                        int max = UShort();
                        Take(5);
                        byte[] b;
                        if (max == 0xFFFF)
                        {
                            long total = Long();
                            if (total == -1) return null;
                            MemoryStream plp = new MemoryStream();
                            int chunk;
                            while ((chunk = Int()) != 0) plp.Write(Take(chunk), 0, chunk);
                            b = plp.ToArray();
                        }
                        else
                        {
                            int len = UShort();
                            if (len == 0xFFFF) return null;
                            b = Take(len);
                        }
                        return type == 0xE7 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                    }
                default:
                    throw new NotSupportedException("Unsupported parameter type 0x" + type.ToString("X2"));
            }
        }
    }
}
