/*
 * Keeps the user's default settings, which at present are a single RunningPipe, reset by
 * LoadDefaults and stored as one nested object.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System.Xml.Serialization;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class UserDefaultSetting : ObservableObject, IMESSerializable
    {
        public UserDefaultSetting()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            RunningPipe = new RunningPipe();
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(RunningPipe);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The result of ReadObject is assigned back through the property setter, so listeners
            // get a change notification for RunningPipe.
            RunningPipe = reader.ReadObject(RunningPipe);
        }

        public RunningPipe RunningPipe { get => Get<RunningPipe>(); set => Set(value); }
    }
}
