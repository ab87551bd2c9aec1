/*
 * A settings asset, loaded from Resources at "Preseed/PreseedOptions", that holds a snapshot
 * listing which pooled assets to preseed and how many of each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DALVERO.SharedCore;

namespace DALVERO.Core {
  [Serializable]
  public class PreseedOptions : ScriptableObject {
    public PreseedSnapshot snapshot;

    public static PreseedOptions instance {
      get {
        return CoreData<PreseedOptions>.Resolve("Preseed/");
      }
    }
  }

  [Serializable]
  public class PreseedInfo {
    public AssetManagerRef reference;
    public int numberOfPreseeds;

    /// <summary>
    /// A new entry gets a default reference and a count of one.
    /// </summary>
    public PreseedInfo() :
      this(default(AssetManagerRef), 1)
    {
    }

    public PreseedInfo(AssetManagerRef reference, int numberOfPreseeds) {
      this.reference = reference;
      this.numberOfPreseeds = numberOfPreseeds;
    }
  }

  [Serializable]
  public class PreseedSnapshot : ScriptableObject {
    public List<PreseedInfo> preseedInfo = new List<PreseedInfo>();
  }
}
