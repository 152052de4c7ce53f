using System.Collections.Generic;
using UnityEngine;

namespace CaltaTia
{
    /// <summary>
    /// The table: its physics engine, the white ball, the state of the match, the prediction of
    /// a shot and the shot itself. One per game scene; Instance is set in Awake.
    /// </summary>
    public class Billiard : MonoBehaviour
    {
        public enum CheckType { Balls, Edges, Both }

        // The limits of a ball's centre, as BallRigid keeps them.
        public const float MinX = -11.2f, MaxX = 11.016f, MaxZ = 5.56f;

        public static Billiard Instance { get; private set; }
        // 0 while this phone plays, 1 while the opponent does.
        public static int SideToPlay;
        // True until the first shot has ended.
        public static bool IsBreaking = true;
        public static bool Foul;

        public PhysicsEngine engine { get; private set; }
        public BallRigid WhiteBall;
        public List<BallRigid> BallInHoles = new List<BallRigid>();
        // One group a side, indexed by SideToPlay.
        public BallType[] PlayerBallType = { BallType.None, BallType.None };

        void Awake()
        {
            Instance = this;
            IsBreaking = true;
            Foul = false;
            engine = GetComponent<PhysicsEngine>();
        }

        /// <summary>
        /// Pushes the white ball; with startShot a shot starts with no foul, and the engine ends it
        /// once every ball stopped.
        /// </summary>
        public void Input(Vector3 force, bool startShot)
        {
            WhiteBall.AddForce(force);
            if (startShot)
            {
                engine.Shooting = true;
                Foul = false;
            }
        }

        /// <summary>
        /// Casts a ball of the radius from pos along dir on the table plane. targetPos is its
        /// centre at first contact and hitPoint the point of contact. On a ball (otherobj),
        /// direction2 is the hit ball's way out and direction the cast ball's way on; at an edge
        /// otherobj is null, direction2 zero and direction is dir reflected. Balls touch when
        /// their centres are (radius + other radius) * contactScale apart.
        /// </summary>
        public void CheckTrajectory(Vector3 pos, Vector3 dir, float radius, GameObject self, out Vector3 hitPoint, out Vector3 targetPos,
            out Vector3 direction, out Vector3 direction2, out GameObject otherobj, CheckType type, float contactScale)
        {
            dir.y = 0;
            dir = dir.normalized;
            float best = float.MaxValue;
            Vector3 normal = Vector3.zero;
            otherobj = null;
            BallRigid other = null;

            if (type != CheckType.Balls)
            {
                float t;
                if (dir.x > 0 && (t = (MaxX - pos.x) / dir.x) < best) { best = t; normal = new Vector3(-1, 0, 0); }
                if (dir.x < 0 && (t = (MinX - pos.x) / dir.x) < best) { best = t; normal = new Vector3(1, 0, 0); }
                if (dir.z > 0 && (t = (MaxZ - pos.z) / dir.z) < best) { best = t; normal = Vector3.back; }
                if (dir.z < 0 && (t = (-MaxZ - pos.z) / dir.z) < best) { best = t; normal = Vector3.forward; }
            }
            if (type != CheckType.Edges)
            {
                foreach (BallRigid ball in engine.Balls)
                {
                    if (!ball || ball.pocket || ball.gameObject == self || !ball.gameObject.activeInHierarchy) continue;
                    Vector3 toBall = ball.transform.position - pos;
                    toBall.y = 0;
                    float along = Vector3.Dot(toBall, dir);
                    float reach = (radius + ball.Radius) * contactScale;
                    float side = toBall.sqrMagnitude - along * along;
                    if (along <= 0 || side > reach * reach) continue;
                    float t = Mathf.Max(0, along - Mathf.Sqrt(reach * reach - side));
                    if (t < best) { best = t; other = ball; }
                }
            }
            if (best == float.MaxValue) best = 0;

            targetPos = pos + dir * best;
            if (other)
            {
                otherobj = other.gameObject;
                direction2 = other.transform.position - targetPos;
                direction2.y = 0;
                direction2 = direction2.normalized;
                direction = (dir - direction2 * Vector3.Dot(dir, direction2)).normalized;
                hitPoint = targetPos + direction2 * radius;
            }
            else
            {
                direction2 = Vector3.zero;
                direction = Vector3.Reflect(dir, normal);
                hitPoint = targetPos - normal * radius;
            }
        }
    }
}
