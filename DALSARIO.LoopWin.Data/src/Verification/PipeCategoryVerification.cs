/*
 * Chooses an inner check from the pipe's category: RegularPipeVerification for a regular pipe,
 * PumpVerification for a pump, and none for anything else. Each Category change disposes the
 * previous inner check, builds a new one, subscribes to its OutputsChanged and raises
 * OutputsChanged. Outputs and IsComputing are forwarded to the inner check, and they fall back to
 * empty and false when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Entities.Pipes;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class PipeCategoryVerification : ObservableObject, IVerification
    {
        private readonly IEntityDisplayFactory<Pipe> _displayFac;

        public Pipe Pipe { get; }


        public PipeCategoryVerification(Pipe pipe, IEntityDisplayFactory<Pipe> displayFac)
        {
            _displayFac = displayFac;
            Pipe = pipe;
            Pipe.PropertyChanged += OnPipeChanged;
            // The initial Update sets Inner before anything reads Outputs or IsComputing.
            Update();
        }

        private void OnPipeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Pipe.Category))
                Update();
        }

        private void Update()
        {
            (Inner as IDisposable)?.Dispose();
            if (Pipe.Category is RegularPipe) Inner = new RegularPipeVerification(Pipe, _displayFac.Create(Pipe));
            else if (Pipe.Category is Pump) Inner = new PumpVerification(Pipe, _displayFac.Create(Pipe));
            else Inner = null;

            if (Inner != null)
                Inner.OutputsChanged += OnOutputsChanged;
            // This event is raised even when Inner becomes null, so listeners re-read Outputs and
            // find it empty.
            OutputsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnOutputsChanged(object sender, EventArgs e)
        {
            OutputsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Inner is kept in the base class's Get/Set storage rather than in a plain field.
        /// </summary>
        private IVerification Inner
        {
            get => Get<IVerification>();
            set => Set(value);
        }

        public bool IsComputing => Inner?.IsComputing ?? false;
        public IEnumerable<IVerificationOutput> Outputs => Inner?.Outputs ?? Enumerable.Empty<IVerificationOutput>();
        public event EventHandler OutputsChanged;

        public void Dispose()
        {
            (Inner as IDisposable)?.Dispose();
            // Once detached, later Category changes no longer rebuild the inner check.
            Pipe.PropertyChanged -= OnPipeChanged;
        }
    }
}
