/*
 * Builds drawing figures for a batch of items in a background calculation and adds them to the
 * document once the result is ready. AddEntities starts one FigureCalculation per batch and
 * records it in _figureCalc for each item, so a newer batch takes over an item from an older one.
 * When the calculation's IsValueAvailable changes, OnCalcChanged posts, through
 * BeginInvokeIfRequired, either adding the ready figures or removing the batch's entities. Only
 * entries whose item still maps to the finishing calculation are added, so stale results are
 * dropped.
 */
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Utilities.Logs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public abstract class AsyncEntityRenderer<T, TE, VM> : EntityRendererBase<T, TE, VM>, IAsyncRenderer
        where T : INotifyPropertyChanged
        where TE : IRendererEntities
        where VM : EntityRendererVM<T>
    {
        /// <summary>
        /// Called on the calculation's thread once per item, with the batch's cancellation token;
        /// the token is also checked before each call.
        /// </summary>
        protected abstract TE CreateFigures(T item, CancellationToken ct);

        public bool AllowAsync { get; set; }

        public event EventHandler? BeginDrawing;
        private void RaiseBeginDrawing() => BeginDrawing?.Invoke(this, EventArgs.Empty);

        public event EventHandler? EndDrawing;
        private void RaiseEndDrawing() => EndDrawing?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Maps each item to the calculation now responsible for its figures; items that arrived in
        /// one AddEntities call share one calculation.
        /// </summary>
        private readonly Dictionary<T, FigureCalculation> _figureCalc = new();

        private class FigureCalculation : AsyncCalculation<Dictionary<T, TE>>
        {
            private readonly ILogger _logger;
            private readonly AsyncEntityRenderer<T, TE, VM> _renderer;

            public IEnumerable<T> Items { get; }

            public FigureCalculation(IEnumerable<T> items, AsyncEntityRenderer<T, TE, VM> renderer,
                ILogger logger, BackgroundTasksManager tasksManager) : base("Generating figures", tasksManager)
            {
                Items = items;
                _renderer = renderer;
                _logger = logger;
            }

            protected override Dictionary<T, TE> Calculate(CalculationContext context)
            {
                try
                {
                    var ret = new Dictionary<T, TE>();

                    var items = Items.ToList();

                    foreach (var item in items)
                    {
                        context.CancellationToken.ThrowIfCancellationRequested();
                        ret.Add(item, _renderer.CreateFigures(item, context.CancellationToken));
                    }

                    return ret;
                }
                catch(Exception e) when (!Log(e))
                {
                    throw;
                }
            }

            private bool Log(Exception e)
            {
                // Отменена / ошибка => пропал объект и т.д., но это допустимо.
                if (e is OperationCanceledException)
                    return false; 

                _logger.Error("Entity Rendering", e);

                return true;
            }
        }

        protected AsyncEntityRenderer(VM viewModel) : base(viewModel)
        {
            AllowAsync = true;
        }

        protected override void AddEntities(IEnumerable<T> items)
        {
            var calc = new FigureCalculation(items, this, ViewModel.Logger, ViewModel.BackgroundTasksManager);

            calc.PropertyChanged += OnCalcChanged;

            // Example: a and b were in calculation P. RemoveCalc(a) sees P twice and leaves it,
            // and a moves to the new batch. RemoveCalc(b) then sees P once and cancels it.
            foreach (var item in items)
            {
                RemoveCalc(item);
                _figureCalc[item] = calc;
            }

            calc.UpdateValueAsync();

            if (!AllowAsync)
                calc.GetValue();
        }

        private void RemoveCalc(T item)
        {
            if (_figureCalc.TryGetValue(item, out var prev))
            {
                if (_figureCalc.Count(c => c.Value == prev) == 1)
                    prev.Cancel();
            }
        }


        private void OnCalcChanged(object? sender, PropertyChangedEventArgs e)
        {
            var calc = (FigureCalculation)sender!;
            var doc = Document;

            if (e.PropertyName == nameof(calc.IsValueAvailable) && doc != null)
            {
                if (calc.IsValueAvailable)
                    BeginInvokeIfRequired(() => AddIfAvailable(calc)); // Для async в любом случае
                else
                    BeginInvokeIfRequired(() => RemoveEntities(calc.Items));
            }
        }

        private void AddIfAvailable(FigureCalculation sender)
        {
            if (sender.TryGetValue(out var newItems))
            {
                if (newItems != null)
                {
                    // Keeps only items still mapped to this calculation, so results for items that
                    // were removed or re-added in a later batch are skipped. The filter is
                    // evaluated lazily inside the pair overload of AddEntities.
                    var items = newItems.Where(i => _figureCalc.TryGetValue(i.Key, out var c) && c == sender);

                    AddEntities(items);
                }
            }
        }

        protected override void RemoveItem(T item)
        {
            RemoveCalc(item);
            _figureCalc.Remove(item);

            base.RemoveItem(item);
        }
    }
}
