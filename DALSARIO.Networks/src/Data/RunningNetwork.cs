using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Networks.Parameters;

namespace DALSARIO.Networks.Data
{
    /// <summary>
    /// Stores the name and the numbering prefixes of a running network.
    /// </summary>
    public class RunningNetwork : ObservableObject, IMESSerializable, IRunningNetwork
    {
        /// <summary>
        /// Creates an empty running network and sets the <see cref="Name"/> to the default value.
        /// </summary>
        public RunningNetwork() : this(RunningNetworkInfo.DefaultName) { }

        /// <summary>
        /// Creates an empty running network and sets <see cref="Name" />.
        /// </summary>
        /// <param name="name">Is the name of the running network.</param>
        public RunningNetwork(string name) {
            Name = name; 
            // Prefixes start empty, never null, so numbering can join them straight onto numbers.
            NodePrefix = string.Empty; 
            EdgePrefix = string.Empty;
        }

        /// <summary>
        /// Gets and sets the name of the running network.
        /// </summary>
        public string Name {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets and sets the prefix assigned to the node numbers.
        /// </summary>
        public string NodePrefix {
            // A null prefix, whether set or not yet stored, reads back as an empty string.
            get => Get<string>() ?? string.Empty;
            set => Set(value);
        }

        /// <summary>
        /// Gets and sets the prefix assigned to the edge numbers.
        /// </summary>
        public string EdgePrefix {
            get => Get<string>() ?? string.Empty;
            set => Set(value);
        }

        /// <summary>
        /// Gets the serialization version of this class.
        /// </summary>
        public uint Version => 2;

        /// <summary>
        /// Serializes this running network using the passed <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Is used to store this instance.</param>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(NodePrefix);
            writer.Write(EdgePrefix);
        }

        /// <summary>
        /// De-serializes this running network using the passed <paramref name="reader"/> and version.
        /// </summary>
        /// <param name="reader">Is used to retrieve the stored instance.</param>
        /// <param name="version">Is the version of the serialization.</param>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();

            // Version 1 stored only the name; the prefixes keep their empty defaults.
            if(version == 1) {
                return;
            }

            NodePrefix = reader.ReadString();
            EdgePrefix = reader.ReadString();
        }
    }
}
