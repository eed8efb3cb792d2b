using DALSARIO.Protection.OpenCriteria;
using DALSARIO.Protection.VM;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DALSARIO.Protection
{
    /// <summary>
    /// The licence verdict: Waiting until the first check is over, then Yes or Fail; once the
    /// licence has been found, later checks give Yes or No.
    /// </summary>
    public enum State
    {
        Waiting,
        Yes,
        No,
        Fail
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(State state)
        {
            State = state;
        }

        public State State { get; }
    }

    /// <summary>
    /// Keeps the program's licence checked: setting the criterium checks it on a worker thread, and
    /// while the licence is there it is checked again every interval, so a removed dongle turns the
    /// state to No. Each change of state raises StateUpdate.
    /// </summary>
    public class Protection : IDisposable
    {
        private readonly DongleDetection _detection;
        private readonly TimeSpan _interval;
        private readonly object _checkLock = new object();
        private IOpenCriterium _criterium;
        private Timer _timer;
        private volatile State _state = State.Waiting;

        public Protection(DongleDetection detection, int checkIntervalSeconds)
        {
            _detection = detection;
            _interval = TimeSpan.FromSeconds(checkIntervalSeconds);
        }

        public event EventHandler<StateChangedEventArgs> StateUpdate;

        public State VerificationState => _state;

        /// <summary>
        /// The licence source found by the last check, with its status.
        /// </summary>
        public HardlockVM CurrentHardlock { get; private set; }

        public IOpenCriterium Criterium
        {
            get => _criterium;
            set
            {
                _criterium = value;
                Task.Run(() => Check());
            }
        }

        private void Check()
        {
            State newState;
            lock (_checkLock)
            {
                if (_criterium == null)
                    return;
                CurrentHardlock = _detection.Detect(_criterium);
                var found = CurrentHardlock.Status.StatusEnum == Hardlock.ConnectedDongleStatus.OK;
                var wasFound = _state == State.Yes || _state == State.No;
                newState = found ? State.Yes : wasFound ? State.No : State.Fail;
                if (newState == State.Yes && _timer == null)
                    _timer = new Timer(_ => Check(), null, _interval, _interval);
                if (newState == _state)
                    return;
                _state = newState;
            }
            StateUpdate?.Invoke(this, new StateChangedEventArgs(newState));
        }

        public void Dispose()
        {
            lock (_checkLock)
            {
                _timer?.Dispose();
                _criterium = null;
                _detection.Dispose();
            }
        }
    }
}
