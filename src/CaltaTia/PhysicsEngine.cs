using System.Collections.Generic;
using UnityEngine;

namespace CaltaTia
{
    /// <summary>
    /// Runs the balls of the table at each fixed step: moves them, makes touching balls collide,
    /// bounces them off the edges and pockets them. When every ball has stopped after a shot, the
    /// shot ends and the cue is shown again.
    /// </summary>
    public class PhysicsEngine : MonoBehaviour
    {
        // Every ball of the table; each BallRigid adds itself in Start.
        public List<BallRigid> Balls = new List<BallRigid>();
        // Set by BallBehaviour's prediction of the shot.
        public Vector3 WhiteBallhitPoint { get; set; }
        public Vector3 FirstTragetBall { get; set; }
        public BallRigid TargetBall { get; set; }
        // A shot is in progress until every ball has stopped.
        public bool Shooting { get; set; }
        public float PocketRadius = 1f;

        // The six pockets: the corners and the middles of the long edges.
        static readonly Vector3[] pockets =
        {
            new Vector3(Billiard.MinX, 0, -Billiard.MaxZ), new Vector3(Billiard.MinX, 0, Billiard.MaxZ),
            new Vector3(Billiard.MaxX, 0, -Billiard.MaxZ), new Vector3(Billiard.MaxX, 0, Billiard.MaxZ),
            new Vector3((Billiard.MinX + Billiard.MaxX) / 2, 0, -Billiard.MaxZ), new Vector3((Billiard.MinX + Billiard.MaxX) / 2, 0, Billiard.MaxZ)
        };

        void FixedUpdate()
        {
            List<BallRigid> onTable = Balls.FindAll(b => b && !b.pocket && b.gameObject.activeInHierarchy);
            foreach (BallRigid ball in onTable)
            {
                ball.UpdatePosition();
            }
            for (int i = 0; i < onTable.Count; i++)
            {
                for (int j = i + 1; j < onTable.Count; j++)
                {
                    Collide(onTable[i], onTable[j]);
                }
            }
            bool moving = false;
            foreach (BallRigid ball in onTable)
            {
                Bounce(ball);
                Pocket(ball);
                moving |= !ball.pocket && ball.Velocity != Vector3.zero;
            }
            if (Shooting && !moving)
            {
                EndShot();
            }
        }

        /// <summary>
        /// Equal masses: touching balls that approach exchange their velocities along the line of
        /// centres and are pushed apart until they just touch.
        /// </summary>
        void Collide(BallRigid a, BallRigid b)
        {
            Vector3 line = b.transform.position - a.transform.position;
            line.y = 0;
            float dist = line.magnitude;
            float reach = a.Radius + b.Radius;
            if (dist >= reach || dist == 0) return;
            Vector3 n = line / dist;
            float va = Vector3.Dot(a.Velocity, n), vb = Vector3.Dot(b.Velocity, n);
            if (va > vb)
            {
                a.playBallSound();
                b.playBallSound();
                a.Velocity += (vb - va) * n;
                b.Velocity += (va - vb) * n;
            }
            Vector3 push = n * (reach - dist) / 2;
            a.transform.position -= push;
            b.transform.position += push;
        }

        // BallRigid stops a ball at x = ±11 and z = ±5.55; there its velocity turns back.
        void Bounce(BallRigid ball)
        {
            Vector3 p = ball.transform.position, v = ball.Velocity;
            bool hit = false;
            if ((p.x >= 11f && v.x > 0) || (p.x <= -11f && v.x < 0)) { v.x = -v.x; hit = true; }
            if ((p.z >= 5.55f && v.z > 0) || (p.z <= -5.55f && v.z < 0)) { v.z = -v.z; hit = true; }
            if (hit)
            {
                ball.Velocity = v;
                ball.playWallSound();
            }
        }

        // A pocketed ball stops and drops below its pocket.
        void Pocket(BallRigid ball)
        {
            Vector3 p = ball.transform.position;
            p.y = 0;
            foreach (Vector3 hole in pockets)
            {
                if (Vector3.Distance(p, hole) < PocketRadius)
                {
                    ball.pocket = true;
                    ball.Velocity = Vector3.zero;
                    ball.transform.position = new Vector3(hole.x, -1f, hole.z);
                    Billiard.Instance.BallInHoles.Add(ball);
                    ball.playPocketSound();
                    return;
                }
            }
        }

        void EndShot()
        {
            Shooting = false;
            Billiard.IsBreaking = false;
            BallRigid white = Billiard.Instance.WhiteBall;
            Billiard.Foul = white.pocket;
            if (white.pocket)
            {
                white.pocket = false;
                white.reset();
                Billiard.Instance.BallInHoles.Remove(white);
            }
            BaseGameManager.ShowController();
        }
    }
}
