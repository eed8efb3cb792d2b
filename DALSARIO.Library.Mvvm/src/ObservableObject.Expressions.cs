using System;
using System.Linq.Expressions;

namespace DALSARIO.Library.Mvvm
{
    public abstract partial class ObservableObject
    {
        /// <summary>
        /// Raises PropertyChanged for the property that the lambda selects, as () => Name.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> selectorExpression)
        {
            if (selectorExpression == null)
                throw new ArgumentNullException(nameof(selectorExpression));
            if (!(selectorExpression.Body is MemberExpression body))
                throw new ArgumentException("The body must be a member expression");
            RaisePropertyChanged(body.Member.Name);
        }
    }
}
