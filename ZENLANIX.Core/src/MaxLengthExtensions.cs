using System;
using System.Linq.Expressions;
using System.Reflection;
using ReactiveUI;

namespace ZENLANIX
{
    public static class MaxLengthExtensions
    {
        /// <summary>
        /// Keeps a string property no longer than maxLength: each longer value set on it is cut to
        /// its first maxLength characters. The subscription lives as long as the view model.
        /// </summary>
        public static void ApplyMaxLengthConstraint<T>(this T viewModel, Expression<Func<T, string>> property, int maxLength)
            where T : class
        {
            var propertyInfo = (PropertyInfo)((MemberExpression)property.Body).Member;

            viewModel.WhenAnyValue(property)
                .Subscribe(value =>
                {
                    if (value != null && value.Length > maxLength)
                        propertyInfo.SetValue(viewModel, value.Substring(0, maxLength));
                });
        }
    }
}
