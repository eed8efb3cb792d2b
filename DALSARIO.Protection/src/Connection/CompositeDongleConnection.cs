using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Protection.Connection
{
    /// <summary>
    /// Several licence sources seen as one: Initialize opens them all and picks the one whose
    /// licence serves the criterium best, which answers from then on.
    /// </summary>
    public class CompositeDongleConnection : IDongleConnectionEnhanced
    {
        private readonly IDongleConnectionEnhanced[] _connections;
        private IDongleConnectionEnhanced _active;

        /// <summary>
        /// The sequence must hold at least one connection, or indexing [0] throws. Until Initialize
        /// runs, the first connection answers.
        /// </summary>
        public CompositeDongleConnection(IEnumerable<IDongleConnectionEnhanced> connections)
        {
            _connections = connections.ToArray();
            _active = _connections[0];
            // Events from every connection are forwarded, not only those from the active one.
            foreach (var connection in _connections)
                connection.ContextUpdated += (sender, args) => ContextUpdated?.Invoke(sender, args);
        }

        public void Initialize(IOpenCriterium open)
        {
            foreach (var connection in _connections)
                connection.Initialize(open);
            // The lowest CheckStatus result wins. OrderBy is stable, so on a tie the earlier
            // connection in the given order is chosen.
            _active = _connections.OrderBy(connection => DongleDetection.CheckStatus(open, connection.HardlockInfo)).First();
        }

        public HardlockInfo HardlockInfo => _active.HardlockInfo;

        public ILicenseInfoEnhanced LicenseInfoEnhanced => _active.LicenseInfoEnhanced;

        public HardwareDongleType HardwareDongleType => _active.HardwareDongleType;

        /// <summary>
        /// This reports every connection, one per line, not only the active one.
        /// </summary>
        public string AuthorizationStatus => string.Join(Environment.NewLine, _connections.Select(connection => connection.AuthorizationStatus));

        public T ExecuteProgram<T>(string fileID, object dataIn) => _active.ExecuteProgram<T>(fileID, dataIn);

        public T DoExecute<T>(ContextAction<T> action) => _active.DoExecute(action);

        public event EventHandler<ContextUpdatedEventArgs> ContextUpdated;

        public void ResetDevice()
        {
            foreach (var connection in _connections)
                connection.ResetDevice();
        }

        public void Dispose()
        {
            foreach (var connection in _connections)
                connection.Dispose();
        }
    }
}
