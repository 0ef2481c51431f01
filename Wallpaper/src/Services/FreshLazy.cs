using System;

namespace Wallpaper.Services
{
    /// <summary>
    /// A value built on first use that can be built afresh.
    /// </summary>
    public class FreshLazy<T>
    {
        readonly Func<T> _factory;
        T _value;
        bool _created;

        public FreshLazy(Func<T> factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// The value, built on the first read and kept.
        /// </summary>
        public T Value => _created ? _value : Fresh();

        /// <summary>
        /// A new value, which is kept from now on.
        /// </summary>
        public T Fresh()
        {
            _value = _factory();
            _created = true;
            return _value;
        }
    }
}
