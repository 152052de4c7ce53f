/*
 * Queues a drag force of fixed size against a BallRigid's motion on each UpdateDrag call; a
 * resting ball gets none, since normalizing a zero vector gives zero.
 */
using System;
using UnityEngine;

namespace CaltaTia
{
[RequireComponent(typeof(BallRigid))]
public class BallDrag:MonoBehaviour
    {
        [Range(0f, 5f)]
        public float DragCoefficient = 0.5f;
        [Range(0f, 10f)]
        public float Density = 2f;

        private BallRigid rigid;

        private void Start()
        {
            rigid = GetComponent<BallRigid>();
        }

        public void UpdateDrag()
        {
            if (!rigid) {
                return;
            }

            var drag = -rigid.Velocity.normalized;
            drag *= 0.5f * Density * DragCoefficient * Time.fixedDeltaTime;
            if (drag.magnitude > 0)
            {
                rigid.AddForce(drag);
            }
        }
    }

}
