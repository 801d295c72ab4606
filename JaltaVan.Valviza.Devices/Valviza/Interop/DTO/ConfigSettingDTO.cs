/*
 * Describes one configuration option for DataContract serialization: the abstract base carries the
 * option's descriptive fields as data members, and the generic subclass adds a typed value, so
 * settings of different types can share one collection through the base type.
 */
using System;
using System.Runtime.Serialization;

namespace Valviza.Interop.DTO
{
    [DataContract]
    public abstract class ConfigSettingBase
    {
        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string OptionName { get; set; }
        
        [DataMember]
        public string InputData { get; set; }

        [DataMember]
        public InputType InputType { get; set; }

        [DataMember]
        public int UserLevel { get; set; }

        [DataMember]
        public DataType DataType { get; set; }

        [DataMember]
        public bool Valid { get; set; }

        [DataMember]
        public bool Dirty { get; set; }

        [DataMember]
        public string ScreenLabel { get; set; }
    }

    public class ConfigSetting<T> : ConfigSettingBase
    {
        public ConfigSetting()
        {
        }

        public ConfigSetting(T value)
        {
            // Assigns the field directly rather than through the Value setter, so its exact-type
            // check is not applied to constructor arguments.
            this._value = value;
        }

        public ConfigSetting(T value, string screenLabel)
            : this(value)
        {
            this.ScreenLabel = screenLabel;
        }

        private T _value;
        public T Value
        {
            get { return _value; }
            set
            {
                // A null reference stores default(T) and skips the type check.
                if (value == null)
                {
                    this._value = default(T);
                    return;
                }
                // Only a value whose runtime type is exactly T passes; an instance of a class
                // derived from T throws InvalidCastException.
                if (value.GetType() != typeof(T))
                {
                    throw new InvalidCastException(String.Format("Cannot set value to {0} because it is not of type {1} ", value, typeof(T)));
                }
                this._value = value;
            }
        }
    }

}
