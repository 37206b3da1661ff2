/*
 * Lets view models raise property-change notifications by passing a lambda such as () => IsBusy
 * instead of a string; the expression's member name is read and handed to the change event.
 * ExtendedBindableObject forwards that name to BindableObject.OnPropertyChanged.
 * BindableObservableCollection repeats the same logic on top of ObservableCollection and also
 * exposes PropertyChanged as a public event.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace Dralenix.App.ViewModels
{
    public abstract class ExtendedBindableObject : BindableObject
    {
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression operand;
            LambdaExpression lambdaExpression = (LambdaExpression)expression;
            // A UnaryExpression body, such as a Convert node wrapping the member, is unwrapped to
            // its operand. Any body that is neither this nor a member access, like a method call,
            // fails with InvalidCastException.
            if (lambdaExpression.Body is UnaryExpression)
            {
                UnaryExpression body = (UnaryExpression)lambdaExpression.Body;
                operand = (MemberExpression)body.Operand;
            }
            else
            {
                operand = (MemberExpression)lambdaExpression.Body;
            }

            return operand.Member;
        }
    }

    public class BindableObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, INotifyPropertyChanged
    {
        protected void OnPropertyChanged(string name) => base.OnPropertyChanged(new PropertyChangedEventArgs(name));

        /// <summary>
        /// Re-declares the base collection's protected PropertyChanged event as public and forwards
        /// subscriptions to it, so handlers receive the events raised through OnPropertyChanged.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        public void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression operand;
            LambdaExpression lambdaExpression = (LambdaExpression)expression;
            if (lambdaExpression.Body is UnaryExpression)
            {
                UnaryExpression body = (UnaryExpression)lambdaExpression.Body;
                operand = (MemberExpression)body.Operand;
            }
            else
            {
                operand = (MemberExpression)lambdaExpression.Body;
            }

            return operand.Member;
        }
    }
}
