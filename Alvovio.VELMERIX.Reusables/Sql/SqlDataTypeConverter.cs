/*
 * Maps a SqlDbType to the CLR type that holds its values, with several SQL types sharing one CLR
 * type. Image, Variant, Xml, Udt and Structured have no case and give null.
 */
using System;
using System.Data;

namespace Alvovio.VELMERIX.Reusables.Sql
{
    public class SqlDataTypeConverter
    {
        public static Type Convert(SqlDbType sqlDbType)
        {
            // Stays null for any type the switch does not list.
            Type csharpDataType = null;
            switch (sqlDbType)
            {
                case SqlDbType.BigInt: csharpDataType = typeof(Int64); break;
                case SqlDbType.Binary: csharpDataType = typeof(byte[]); break;
                case SqlDbType.Bit: csharpDataType = typeof(bool); break;
                case SqlDbType.Char: csharpDataType = typeof(string); break;
                // All four date types map to DateTime, so the reverse direction cannot tell which
                // one was meant.
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Date:
                case SqlDbType.DateTime2:
                    csharpDataType = typeof(DateTime); break;
                case SqlDbType.DateTimeOffset: csharpDataType = typeof(DateTimeOffset); break;
                case SqlDbType.Decimal: csharpDataType = typeof(Decimal); break;
                // Float is an 8-byte value and maps to double; Real below is 4 bytes and maps to
                // float.
                case SqlDbType.Float: csharpDataType = typeof(double); break;
                case SqlDbType.Int: csharpDataType = typeof(int); break;
                case SqlDbType.Money: csharpDataType = typeof(decimal); break;

                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                    csharpDataType = typeof(string); break;
                case SqlDbType.Real: csharpDataType = typeof(float); break;
                case SqlDbType.SmallInt: csharpDataType = typeof(Int16); break;
                case SqlDbType.SmallMoney: csharpDataType = typeof(decimal); break;
                case SqlDbType.Text: csharpDataType = typeof(string); break;
                case SqlDbType.Time: csharpDataType = typeof(TimeSpan); break;
                // Timestamp is a binary row version, so it maps to byte[] rather than a date type.
                case SqlDbType.Timestamp: csharpDataType = typeof(byte[]); break;
                case SqlDbType.TinyInt: csharpDataType = typeof(byte); break;
                case SqlDbType.UniqueIdentifier: csharpDataType = typeof(Guid); break;
                case SqlDbType.VarBinary: csharpDataType = typeof(byte[]); break;
                case SqlDbType.VarChar: csharpDataType = typeof(string); break;
            }
            return csharpDataType;
        }
    }
}
