/*
 * Classifies storage names for a merge by how often each name occurs in the source and target
 * lists, then answers lookups by name. CalculateDefaultMergeOp has to run first; until then every
 * lookup returns Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
  internal class MergeOpCalc
  {
    private readonly List<MergeItem> _mergeItems = new List<MergeItem>();

    internal void CalculateDefaultMergeOp(IEnumerable<string> source, IEnumerable<string> target)
    {
      var sourceArray = source as string[] ?? source.ToArray();
      var targetArray = target as string[] ?? target.ToArray();
      // For each distinct source name: a name absent from the target gives AutoAppend, a name
      // found once in both gives AutoMerge, and a name found several times in the target gives
      // RequireMergeByNameOrRule. For example, source [b,b] with target [b] matches no case, gets
      // no entry, and looks up as Unknown.
      foreach (var stg in sourceArray.Distinct())
      {
        var sourceOccur = sourceArray.Count(ti => ti == stg);
        var targetOccur = targetArray.Count(ti => ti == stg);
        if (targetOccur == 0)
        {
          _mergeItems.Add(new MergeItem { Name = stg, MergeOperation = MergeOp.AutoAppend });
          continue;
        }

        if (targetOccur == 1 && sourceOccur == 1)
        {
          _mergeItems.Add(new MergeItem { Name = stg, MergeOperation = MergeOp.AutoMerge });
          continue;
        }

        if (targetOccur > 1)
        {
          _mergeItems.Add(new MergeItem { Name = stg, MergeOperation = MergeOp.RequireMergeByNameOrRule });
        }
      }
    }


    internal MergeOp GetMergeOperationForStg(string stg)
    {
      var mergeItem = _mergeItems.SingleOrDefault(mi => mi.Name == stg);
      return mergeItem == null ? MergeOp.Unknown : mergeItem.MergeOperation;
    }

    private class MergeItem
    {
      internal string Name;
      internal MergeOp MergeOperation;
    }
  }
}
