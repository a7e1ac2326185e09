/*
 * Holds template tables read from a tabtoy binary stream. Config.Deserialize reads tags until the
 * end-of-struct tag and adds each Sample row through the SampleDefine handler. It then indexes
 * every row by Component_ID for GetSampleByComponent_ID. Each table type has a cached static
 * handler that is created on first use and points at its own Deserialize overload. Each tag packs
 * a type code into its upper 16 bits and the field index into its lower bits.
 */
using System.Collections.Generic;

namespace table
{
    /// <summary>
    /// 全局CS定义
    /// </summary>
    public class Config
    {

        /// <summary>
        /// Receives the error line written when a lookup misses and no default was given.
        /// </summary>
        public tabtoy.Logger TableLogger = new tabtoy.Logger();
        ///样板属性<para> 表名:样板属性</para>
        public List<SampleDefine> Sample = new List<SampleDefine>();
        /// <summary>
        /// Filled only at the end of Deserialize. Before that every lookup misses and returns def.
        /// </summary>
        Dictionary<string,SampleDefine> _SampleByComponent_ID = new Dictionary<string,SampleDefine>();
        /// <summary>
        /// Returns the indexed row if there is one. On a miss it logs an error only when def is
        /// null, then returns def. So a miss with no default logs and returns null, while a miss
        /// with a default returns it silently. A null Component_ID makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public SampleDefine GetSampleByComponent_ID(string Component_ID, SampleDefine def = null)
        {
            SampleDefine ret;
            if(_SampleByComponent_ID.TryGetValue(Component_ID, out ret))
            {
                return ret;
            }
            if( def == null )
            {
                TableLogger.ErrorLine("GetSampleByComponent_ID failed, Component_ID: {0}", Component_ID);
            }
            return def;
        }

        static tabtoy.DeserializeHandler<Config> _ConfigDeserializeHandler;

        static tabtoy.DeserializeHandler<Config> ConfigDeserializeHandler
        {
            get
            {
				if( _ConfigDeserializeHandler == null)
					_ConfigDeserializeHandler = new tabtoy.DeserializeHandler<Config>(Deserialize);

				return _ConfigDeserializeHandler;
            }
        }
        
        public static void Deserialize(Config ins,tabtoy.DataReader reader)
        {

            int field_;

			while ((field_ = reader.ReadTag()) != (int)tabtoy.StructTag.EndOfStruct )
			{
				switch (field_)
				{

                    // var Sample
                    case 0xa0000: // (10 << 16) | 0
                    {
						// Each time this tag appears it adds one row, so the number of rows equals
						// the number of tags read.
						ins.Sample.Add( reader.ReadStruct( SampleDefineDeserializeHandler ) );
                    }
                    break;
                }
			}

            for(int i = 0; i < ins.Sample.Count;i++)
            {
                var row = ins.Sample[i];
                // Dictionary.Add throws ArgumentException on a repeated key, so two rows with the
                // same Component_ID stop the load here.
                ins._SampleByComponent_ID.Add(row.Component_ID,row);
            }

		}



        static tabtoy.DeserializeHandler<Prop> _PropDeserializeHandler;

        static tabtoy.DeserializeHandler<Prop> PropDeserializeHandler
        {
            get
            {
				if( _PropDeserializeHandler == null)
					_PropDeserializeHandler = new tabtoy.DeserializeHandler<Prop>(Deserialize);

				return _PropDeserializeHandler;
            }
        }
        
        public static void Deserialize(Prop ins,tabtoy.DataReader reader)
        {

            int field_;

			while ((field_ = reader.ReadTag()) != (int)tabtoy.StructTag.EndOfStruct )
			{
				switch (field_)
				{
                    // var HP
                    case 0x10000: // (1 << 16) | WireVarint
						ins.HP = reader.ReadInt32();
                        break;

                    // var AttackRate
                    case 0x50001: // (5 << 16) | WireFixed32
						ins.AttackRate = reader.ReadFloat();
                        break;

                }
			}

        }



        static tabtoy.DeserializeHandler<r> _rDeserializeHandler;

        static tabtoy.DeserializeHandler<r> rDeserializeHandler
        {
            get
            {
				if( _rDeserializeHandler == null)
					_rDeserializeHandler = new tabtoy.DeserializeHandler<r>(Deserialize);

				return _rDeserializeHandler;
            }
        }
        
        public static void Deserialize(r ins,tabtoy.DataReader reader)
        {

            int field_;

			while ((field_ = reader.ReadTag()) != (int)tabtoy.StructTag.EndOfStruct )
			{
				switch (field_)
				{
                    // var Value
                    case 0x10000: // (1 << 16) | WireVarint
						ins.Value = reader.ReadInt32();
                        break;

                }
			}

        }



        static tabtoy.DeserializeHandler<SampleDefine> _SampleDefineDeserializeHandler;

        static tabtoy.DeserializeHandler<SampleDefine> SampleDefineDeserializeHandler
        {
            get
            {
				if( _SampleDefineDeserializeHandler == null)
					_SampleDefineDeserializeHandler = new tabtoy.DeserializeHandler<SampleDefine>(Deserialize);

				return _SampleDefineDeserializeHandler;
            }
        }
        
        /// <summary>
        /// Reads one template row, setting each field whose tag appears. Fields whose tags are
        /// absent keep their initializer values.
        /// </summary>
        public static void Deserialize(SampleDefine ins,tabtoy.DataReader reader)
        {

            int field_;

			while ((field_ = reader.ReadTag()) != (int)tabtoy.StructTag.EndOfStruct )
			{
				switch (field_)
				{
                    // var Component_ID
                    case 0x60000: // (6 << 16) | WireBytes
						ins.Component_ID = reader.ReadString();
                        break;

                    // var Component_Obj_Name
                    case 0x60001: // (6 << 16) | WireBytes
						ins.Component_Obj_Name = reader.ReadString();
                        break;

                    // var Component_Name
                    case 0x60002: // (6 << 16) | WireBytes
						ins.Component_Name = reader.ReadString();
                        break;

                    // var Component_Type
                    case 0x60003: // (6 << 16) | WireBytes
						ins.Component_Type = reader.ReadString();
                        break;

                    // var Component_Position
                    case 0x50004: // (5 << 16) | WireFixed32
						ins.Component_Position.Add(reader.ReadFloat());
                        break;

                    // var Component_Size
                    case 0x50005: // (5 << 16) | WireFixed32
						ins.Component_Size.Add(reader.ReadFloat());
                        break;

                    // var Component_Distance2Floor
                    case 0x50006: // (5 << 16) | WireFixed32
						ins.Component_Distance2Floor = reader.ReadFloat();
                        break;

                    // var Component_column
                    case 0x60007: // (6 << 16) | WireBytes
						ins.Component_column = reader.ReadString();
                        break;

                    // var Column_name
                    case 0x60008: // (6 << 16) | WireBytes
						ins.Column_name = reader.ReadString();
                        break;

                    // var Component_Controller
                    case 0x60009: // (6 << 16) | WireBytes
						ins.Component_Controller = reader.ReadString();
                        break;

                    // var Is_Overlap
                    case 0x7000a: // (7 << 16) | WireVarint
						ins.Is_Overlap = reader.ReadBool();
                        break;

                    // var Is_Top
                    case 0x7000b: // (7 << 16) | WireVarint
						ins.Is_Top = reader.ReadBool();
                        break;

                }
			}

        }


    }

    /// <summary>
    /// HP keeps 10 when the stream has no HP tag, because its Deserialize only assigns fields whose
    /// tags are read.
    /// </summary>
    [System.Serializable]
    public class Prop
    {

        ///default:10
        public int HP = 10;

        public float AttackRate;
    }

    [System.Serializable]
    public class r
    {

        public int Value;
    }

    [System.Serializable]
    public class SampleDefine
    {

        public string Component_ID = string.Empty;

        public string Component_Obj_Name = string.Empty;

        public string Component_Name = string.Empty;

        public string Component_Type = string.Empty;

        /// <summary>
        /// Both lists are created up front because Deserialize calls Add on them directly.
        /// </summary>
        public List<float> Component_Position = new List<float>();

        public List<float> Component_Size = new List<float>();

        public float Component_Distance2Floor;

        public string Component_column = string.Empty;

        public string Column_name = string.Empty;

        public string Component_Controller = string.Empty;

        public bool Is_Overlap;

        public bool Is_Top;
    }

}
