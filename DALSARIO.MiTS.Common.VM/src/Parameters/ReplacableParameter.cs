/*
 * Holds a parameter view model and records whether the ViewModel setter has ever replaced it.
 */
using System;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class ReplacableParameter
    {
        private bool _isReplaced;
        private IParameterContent _viewModel;

        public ReplacableParameter(IParameterContent viewModel)
        {
            _viewModel = viewModel;
        }

        public IParameterContent ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                _isReplaced = true;
            }
        }

        public void DoIfOriginal(Action<IParameterContent> action)
        {
            // Runs only for the constructor's view model. Any assignment, even of the same object,
            // turns it off for good.
            if (!_isReplaced) action(ViewModel);
        }
    }
}
