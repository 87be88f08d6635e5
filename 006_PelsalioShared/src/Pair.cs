/*
 * Holds a key and a value that are set once in the constructor and cannot be reassigned. The
 * static Pair.Create lets the compiler infer both type arguments.
 */
namespace Pelsalio.Shared
{
    public sealed class Pair<TKey, TValue>
    {
        private readonly TKey _key;
        private readonly TValue _value;

        public Pair(TKey key, TValue value)
        {
            _key = key;
            _value = value;
        }

        public TKey Key => _key;

        public TValue Value => _value;
    }

    public static class Pair
    {
        public static Pair<TKey, TValue> Create<TKey, TValue>(TKey key, TValue value)
        {
            return new Pair<TKey, TValue>(key, value);
        }
    }
}
