/*
 * Holds pairs of box and follow transforms, and at Start reparents each box under its follow
 * transform. Two context-menu commands convert in either direction between a follow transform and
 * a slash-separated Path relative to SpineGoTrans.
 */
using System;
using UnityEngine;

public class Boxes : MonoBehaviour
{
    [Serializable]
    public class Wrapper
    {
        public Transform Follow;
        public Transform Box;
        public string Path = "";
    }

    public Wrapper[] All;

    public Transform SpineGoTrans;

    void Start()
    {
        foreach (Wrapper wrapper in All)
        {
            wrapper.Box.parent = wrapper.Follow;
        }
    }

    void Update()
    {
        
    }

    [ContextMenu("Path To Follow")]
    void PathToFollow()
    {
        foreach (Wrapper wrapper in All)
        {
            Debug.Log(wrapper.Path);
            wrapper.Follow = SpineGoTrans.Find(wrapper.Path);
        }
    }

    [ContextMenu("Follow To Path")]
    void FollowToPath()
    {
        foreach (Wrapper wrapper in All)
        {
            string str = wrapper.Follow.name;
            // Walks up from Follow, prefixing each parent's name until the parent is SpineGoTrans,
            // so c under b under a under SpineGoTrans gives "a/b/c". If SpineGoTrans is not an
            // ancestor, names up to the scene root are included.
            for (Transform trans = wrapper.Follow;trans;trans=trans.parent)
            {
                if (trans.parent == SpineGoTrans) break;
                if (trans.parent)
                {
                    str = trans.parent.name + "/" + str;
                }
            }

            wrapper.Path = str;
        }
    }
}
