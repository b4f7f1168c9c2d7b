/*
 * Defines a two-value alive/dead status and a contract for objects that can follow another
 * follower, report their position and follow force, and switch between free and catching.
 */
using UnityEngine;

namespace _VeldaRia.Scripts
{
    public enum BugStatus
    {
        Alive,
        Dead
    }

    public interface BugFollower
    {
        void SetFollow(BugFollower bug);

        bool IsFollowing();

        Vector2 GetFollowForce();

        Vector2 GetPosition();

        void SetId(int id);

        int GetId();
        BugStatus GetStatus();

        void SetStatus(BugStatus status);
        
        void SetFree();

        void SetCatching();
        bool IsCatching();
    }
}
