/*
 * Wraps an optional value that counts as available only when Data is non-null; any T converts
 * implicitly into it. Two results are equal when both lack data or their data compare equal.
 */
using DALSARIO.MiTS.Common.Data.Attributes;

namespace DALSARIO.EW3D.Data
{
    public struct Result<T>
    {
        public Result(T data) : this()
        {
            Data = data;
        }

        [SerializationOrder(1)]
        public T Data { get; private set; }       

        public bool IsAvailable => Data != null;

        public static implicit operator Result<T>(T data)
        {
            return new Result<T>(data);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Result<T>))
            {
                return false;
            }

            var list = (Result<T>)obj;
            if (!IsAvailable)
            {
                return !list.IsAvailable;
            }

            return Data.Equals(list.Data);
        }
    }
}
