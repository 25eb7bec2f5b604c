// Stand-in for Caliburn.Micro 3's PropertyChangedBase (the package is not served): the members
// ZalmeVia calls, written from their use.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Caliburn.Micro
{
    /// <summary>
    /// A data contract, because the view models derived from it are saved as data contracts.
    /// </summary>
    [DataContract]
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the name of the property the expression reads.
        /// </summary>
        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
