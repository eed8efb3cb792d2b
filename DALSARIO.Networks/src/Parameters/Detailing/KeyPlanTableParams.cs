/*
 * Declares an empty abstract base for key plan table settings. It is generic over an enum type,
 * and all its behaviour comes from TableParams.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.SpreadInput;
using System;
using System.ComponentModel.DataAnnotations;

namespace DALSARIO.Networks.Parameters.Detailing
{
    public abstract class KeyPlanTableParams<T> : TableParams<T> where T : Enum
    {
    }

}
