/*
 * Serialises VType values as bare JSON booleans, floats or integers, choosing the kind from the
 * reader's token type on read and from the stored type tag on write.
 */
using Newtonsoft.Json;
using System;


namespace Peltatia.JSON
{
    public class VTypeConverter : JsonConverter
    {
        public override bool CanConvert( Type objectType ) {
            return objectType == typeof( VType );
        }

        public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer ) {
            VType val = default(VType);

            // The checks accept both float and double, and both int and long, so either width of
            // token maps to one kind.
            if( reader.ValueType == typeof( bool ) ) {
                val = new VType() { type = VType.ValueType.Boolean, boolValue = (bool)reader.Value };
                return val;
            }

            if( reader.ValueType == typeof( float ) || reader.ValueType == typeof( double ) ) {
                val = new VType() { type = VType.ValueType.Floating, floatValue = Convert.ToSingle( reader.Value ) };
                return val;
            }

            if( reader.ValueType == typeof( int ) || reader.ValueType == typeof( long ) ) {
                // The long is cast down to int, so a value outside int range does not keep its
                // number.
                val = new VType() { type = VType.ValueType.Integer, intValue = (int)Convert.ToInt64( reader.Value ) };
                return val;
            }


            // Strings, nulls and other tokens fall through to default(VType).
            return val;
        }

        public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer ) {
            var v = (VType)value;

            // A type tag with no case writes nothing.
            switch( v.type ) {

                case VType.ValueType.Boolean:
                    writer.WriteValue( v.boolValue );
                    break;

                case VType.ValueType.Floating:
                    writer.WriteValue( v.floatValue );
                    break;

                case VType.ValueType.Integer:
                    writer.WriteValue( v.intValue );
                    break;
            }
        }
    }
}
