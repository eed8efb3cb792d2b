using DALSARIO.Geometry;
using EW3DData = DALSARIO.EW3D.EWData;
using EWData = DALSARIO.EW3D.Data;

namespace DALSARIO.EW3D.Data.Compatibility
{
}
