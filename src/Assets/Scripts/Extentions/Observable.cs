using System;
using System.Collections.Generic;

namespace Assets.Scripts.Extentions
{
    /// <summary>
    /// A value that raises Changing (current, next) and Changed (new) when it is set to a different
    /// value. It keeps the value itself, or reads and writes it through a store such as PlayerPrefs.
    /// </summary>
    public class Observable<T>
    {
        private readonly Func<T> _get;
        private readonly Action<T> _set;
        private T _value;

        public Observable(T value = default(T))
        {
            _value = value;
        }

        public Observable(Func<T> get, Action<T> set)
        {
            _get = get;
            _set = set;
        }

        public event Action<T, T> Changing;
        public event Action<T> Changed;

        public T Value
        {
            get { return _get != null ? _get() : _value; }
            set
            {
                var current = Value;
                if (EqualityComparer<T>.Default.Equals(current, value))
                {
                    return;
                }

                Changing.SafeInvoke(current, value);
                if (_set != null)
                {
                    _set(value);
                }
                else
                {
                    _value = value;
                }

                Changed.SafeInvoke(value);
            }
        }

        public static implicit operator T(Observable<T> observable)
        {
            return observable.Value;
        }
    }
}
