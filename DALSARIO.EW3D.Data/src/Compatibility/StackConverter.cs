/*
 * Rebuilds a Stack entity from a Stacking record by creating one new StackItem per source item, in
 * the source order, each with the same mark, mark points, percentage and type.
 */
using System;
using System.Collections.Generic;
using Stacking=DALSARIO.EW3D.EWData.MidPoints.Stacking;

namespace DALSARIO.EW3D.Data.Compatibility
{
    class StackConverter
    {
        public Data.Entities.Stack Convert(Stacking stack)
        {
            Data.Entities.Stack retVal = new Entities.Stack();
            foreach(var item in stack.StackItems)
            {
                retVal.StackItems.Add(new Entities.StackItem()
                    {
                        Mark = item.Mark,
                        MarkPoints = item.MarkPoints,
                        Percentage = item.Percentage,
                        Type = item.Type
                    });
            }
            return retVal;
        }
    }
}
