/*
 * Exception types for rejected road offsets. Each subtype derives from RoadOffsetValidationError,
 * so one catch of that type handles all of them. The parameterless constructors supply a fixed
 * default message.
 */
namespace DALSARIO.RenviTra.Engine
{
    using System;

    /// <summary>
    /// RoadOffsets.doValidation throws this type directly when a strip's start and end offsets lie
    /// on opposite sides.
    /// </summary>
    public class RoadOffsetValidationError : ApplicationException
    {
        public RoadOffsetValidationError()
        {
        }

        public RoadOffsetValidationError(string msg) : base(msg)
        {
        }

        public RoadOffsetValidationError(string msg, Exception inner) : base(msg, inner)
        {
        }
    }

    /// <summary>
    /// Carries the default message "Duplicate ID" unless the caller passes another message.
    /// </summary>
    public class RoadOffsetDuplicateIDValidationError : RoadOffsetValidationError
    {
        public RoadOffsetDuplicateIDValidationError()
            : base("Duplicate ID")
        {
        }

        public RoadOffsetDuplicateIDValidationError(string msg) : base(msg)
        {
        }

        public RoadOffsetDuplicateIDValidationError(string msg, Exception inner) : base(msg, inner)
        {
        }
    }

    /// <summary>
    /// Carries the default message "Overlap" unless the caller passes another message.
    /// </summary>
    public class RoadOffsetOverlapValidationError : RoadOffsetValidationError
    {
        public RoadOffsetOverlapValidationError()
            : base("Overlap")
        {
        }

        public RoadOffsetOverlapValidationError(string msg) : base(msg)
        {
        }

        public RoadOffsetOverlapValidationError(string msg, Exception inner) : base(msg, inner)
        {
        }
    }

    /// <summary>
    /// Carries a default message stating that only one lane is allowed, unless the caller passes
    /// another message.
    /// </summary>
    public class RoadOffsetDuplicateLaneError : RoadOffsetValidationError
    {
        public RoadOffsetDuplicateLaneError()
            : base("Duplicate lane. Only one lane is allowed.")
        {
        }

        public RoadOffsetDuplicateLaneError(string msg) : base(msg)
        {
        }

        public RoadOffsetDuplicateLaneError(string msg, Exception inner) : base(msg, inner)
        {
        }
    }
}
