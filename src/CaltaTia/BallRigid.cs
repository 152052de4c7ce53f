/*
 * Moves one pool ball with a hand-written integration step. Forces queued by AddForce are summed
 * once per UpdatePosition, divided by mass and added to Velocity; the position then advances and
 * is kept inside the table bounds at height 0.73. Each ball adds itself to the engine's ball list
 * on Start, carries a shadow object that follows it, and plays sounds scaled by speed. While
 * SideToPlay is 0 and Photon is connected it broadcasts position, velocity and pocket state every
 * 0.1 s, and on side 1 those RPCs overwrite the local state. BallRigitCal repeats the same step on
 * a plain position field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

namespace CaltaTia
{
public class BallRigid:MonoBehaviour
    {

        /// <summary>
        /// Raised in UpdateBall when a remote update first marks this ball pocketed.
        /// </summary>
        public delegate void EnterHole(BallRigid ball);
        public static event EnterHole OnEnterHole;
        public AudioClip BallToBall;
        public AudioClip BallToWall;
        public AudioClip BallToPocket;

        public int packetNumber;
        public GameObject shadow;
        public BallInfo info;

        public bool HitRail=false;
        public bool pocket = false;

        public Vector3 Velocity { get; set; }
        public Vector3 LastVelocity;
        public int hole;
        /// <summary>
        /// Speeds above 0 and up to this value are set to zero in a single UpdatePosition step.
        /// </summary>
        protected float SleepVelocity = 0.03f;

        /// <summary>
        /// Divides the summed force each step, so with 0.5 a queued force of 0.01 adds 0.02 to
        /// Velocity.
        /// </summary>
        protected float Mass = 0.5f;
        public float Radius=1f;
        protected List<Vector3> Forces;
        BallDrag drag;



        public float angle=0;

        public BallBehaviour ballBehaviour;
        float circumference;
        public Vector3 initPos;
        Quaternion initRotation;
        public Vector3 lastPosition;
        public  bool openBall=true;
        int lastState;
        private float interval = 0.01f;

        float timer;
        String username = "";
        PhotonView photonView;

        public ReckController rack;


        public LineSolid[] Lines { get; private set; }
        // Start is called before the first frame update
        void Start()
        {
            rack = new ReckController();
            photonView = PhotonView.Get(this);

            // Each ball clones the scene object named circle-shadow, which must exist when Start
            // runs; the clone follows the ball and is toggled in OnEnable and OnDisable.
            shadow = Instantiate(GameObject.Find("circle-shadow"));


            Billiard.Instance.engine.Balls.Add(this);

            timer = interval;
            initPos = transform.position;
            initRotation = transform.rotation;
            // Turns speed into roll rate; a radius of 1 gives 2π ≈ 6.283.
            circumference = 2 * Mathf.PI * Radius;
            username = "" + info.ID;
            Forces = new List<Vector3>();
            lastPosition = transform.position;
            shadow.transform.position = transform.position;
            drag = GetComponent<BallDrag>();
            Lines = FindObjectsOfType(typeof(LineSolid)) as LineSolid[];
            
                          

                // The sync broadcast runs every 0.1 s, starting 0.1 s after Start.
                InvokeRepeating("UpdateBalls", 0.1f, 0.1f);

          

        }

        public void playBallSound() {
            // Volume is the speed, clamped to 1. A ball at rest plays nothing.
            var speed =Velocity.magnitude;

            if (speed > 0 && SecurePlayerPrefs.GetInt("SOUND_ON") == 1 && GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().PlayOneShot(BallToBall, speed>1?1: speed);

              
            }
        }

        public void playWallSound()
        {
            var speed = Velocity.magnitude;

            if (speed > 0 && SecurePlayerPrefs.GetInt("SOUND_ON") == 1 && GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().PlayOneShot(BallToWall, speed > 1 ? 1 : speed);


            }
        }

        public void playPocketSound()
        {
            if (SecurePlayerPrefs.GetInt("SOUND_ON") == 1 && GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().PlayOneShot(BallToPocket, 1);


            }
        }

    

        public void reset()
        {
            transform.position = initPos;
            transform.rotation = initRotation;
            Velocity = Vector3.zero;
        }


        void OnEnable()
        {

            if (shadow)
            {
                shadow.SetActive(true);
                shadow.transform.position = transform.position;
            }



        }

        void  OnDisable()
        {
            if (shadow)
            {
                shadow.SetActive(false);
            }
        }

   
        /// <summary>
        /// Forces are only queued here; they take effect at the next UpdatePosition and are then
        /// cleared.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            Forces.Add(force);
        }
    

        public void UpdatePosition()
        {
            
            // A pocketed ball is not moved here; only its shadow is kept on it.
            if (pocket) {
                shadow.transform.position = transform.position;

                return;
                        }
        
            
            // Rolls the ball about the horizontal axis perpendicular to its motion.
            // speed*360/circumference is degrees per second, so speed 2 with radius 1 turns about
            // 114.6° each second.
            Vector3 rotateDirection = Vector3.Cross(Velocity.normalized, Vector3.up);
            var rotateCalc = Velocity.magnitude * 360 / circumference;

            transform.Rotate(rotateDirection, -rotateCalc * Time.fixedDeltaTime, Space.World);

            
            // MoveTowards with a step of 1 reaches zero at once, so a slow ball stops outright,
            // while faster balls get drag queued instead.
            if (Velocity.magnitude > 0 && Velocity.magnitude <= SleepVelocity) {
                Velocity=Vector3.MoveTowards(Velocity, Vector3.zero, 1);
            }
            else
            {
                
                if (drag)
                {
                    //drag force
                    drag.UpdateDrag();
                }
            }

            Vector3 force = Vector3.zero;
            for (var i = 0; i < Forces.Count; i++)
            {
                force += Forces[i];
            }
            Forces.Clear();

            // The time step does not scale this; the drag force already includes fixedDeltaTime in
            // its size.
            var acceleration = force / Mass;
            Velocity += acceleration;
            this.LastVelocity = Velocity;
            var position = (Vector3)this.transform.position;
            this.lastPosition = transform.position;
            position += Velocity * Time.fixedDeltaTime;
           
            // Within -11.2 < x < 11.016 and -5.56 < z < 5.56 the move is taken. Otherwise the ball
            // stays at its previous position, with each crossed axis snapped just inside. Example:
            // from (10.99, 0.73, 0) with velocity (2, 0, 1) and a 0.02 s step, x reaches 11.03, so
            // the ball goes to (11, 0.73, 0) and keeps its old z.
            if (position.z < 5.56f && position.z > -5.56f && position.x < 11.016f && position.x > -11.2f)
            {
                this.transform.position = new Vector3(position.x, 0.73f, position.z);
            }
            else
            {
                if (!pocket)
                {

                    var pos = transform.position;
                    if (position.z >= 5.56f)
                    {
                        pos.z = 5.55f;
                    }
                    if (position.z <= -5.56f)
                    {
                        pos.z = -5.55f;
                    }
                    if (position.x >= 11.016f)
                    {
                        pos.x = 11f;
                    }
                    if (position.x <= -11.2f)
                    {
                        pos.x = -11f;
                    }

                    this.transform.position = new Vector3(pos.x, 0.73f, pos.z); ;

                }
            }
            shadow.transform.position = transform.position;

        }
     
        void UpdateBalls()
        {
            // Only side 0 sends, and only while connected; other clients apply the values in
            // UpdateBall.
            if (Billiard.SideToPlay == 0 && PhotonNetwork.IsConnected)
            {
                photonView.RPC("UpdateBall", RpcTarget.Others, this.transform.position, Velocity, pocket);
            }

        }

        [PunRPC]
        void UpdateBall(Vector3 position, Vector3 velo, bool poc)
        {
            // Only side 1 applies updates. A change to pocketed sets the flag and raises
            // OnEnterHole for balls with an ID above -1. Every other update overwrites velocity
            // and position, including repeats after the ball is already pocketed.
            if (Billiard.SideToPlay == 1)
            {
                if ((pocket != poc) && poc)
                {
                    pocket = poc;
                    if (info.ID>-1 && OnEnterHole != null)
                    {
                        OnEnterHole(this);

                    }
                }
                else
                {
                    Velocity = velo;
                    this.transform.position = position;
                }
                 
            }
        }

        /// <summary>
        /// Bounces off a contact point: LastVelocity is reflected about the normal from pos to the
        /// ball's centre and keeps its speed. Example: moving along (1, 0, 0) with the point
        /// directly at +x gives (-1, 0, 0).
        /// </summary>
        void applyLinecollision(Vector3 pos)
        {
            var minDistance = Radius;

            var dir = this.transform.position - pos;
            var distance = dir.magnitude;

            var result = Vector3.Reflect(LastVelocity, dir.normalized);
            Velocity = result.normalized * LastVelocity.magnitude;
          
        }



    }
    /// <summary>
    /// Runs BallRigid's integration on its own position field, with no transform, shadow, sound or
    /// network; drag uses the same constants as BallDrag's defaults.
    /// </summary>
    public class BallRigitCal
    {

        public bool enabled=true;

        public bool pocket = false;

        public Vector3 Velocity { get; set; }
        public Vector3 LastVelocity;
        protected float SleepVelocity = 0.03f;
        protected float Mass = 0.5f;
        public float Radius = 1f;

        public BallInfo info;


        private float DragCoefficient = 0.5f;
        private float Density = 2f;

        protected List<Vector3> Forces;

        float circumference;

        public Vector3 initPos;

        public Vector3 lastPosition;

           
        public Vector3 position;




        /// <summary>
        /// Copies info, the enabled flag, position and radius from a live ball; initPos is not set
        /// here, so reset returns to whatever initPos already holds.
        /// </summary>
        public void init(BallRigid ID)
        {
            info = ID.info;
            enabled = ID.enabled;
            position = ID.transform.position; 
            Radius = ID.Radius;

            circumference = 2 * Mathf.PI * Radius;

            Forces = new List<Vector3>();



            lastPosition = position;
        }





        public void reset()
        {
            position = initPos;
            Velocity = Vector3.zero;
        }




        public void AddForce(Vector3 force)
        {
            Forces.Add(force);
        }


        /// <summary>
        /// Same steps and table bounds as BallRigid.UpdatePosition, without the rolling rotation or
        /// shadow.
        /// </summary>
        public void UpdatePosition()
        {

            if (pocket)
            {

                return;
            }

           

            if (Velocity.magnitude > 0 && Velocity.magnitude <= SleepVelocity)
            {
                Velocity = Vector3.MoveTowards(Velocity, Vector3.zero, 1);
            }
            else
            {
                // Drag has size 0.5*Density*DragCoefficient*fixedDeltaTime = 0.5*fixedDeltaTime,
                // for example 0.01 at a 0.02 s step; a stopped ball gets none.
                var drag = -Velocity.normalized;
                drag *= 0.5f * Density * DragCoefficient * Time.fixedDeltaTime;
                if (drag.magnitude > 0)
                {
                    AddForce(drag);
                }
            }

            Vector3 force = Vector3.zero;
            for (var i = 0; i < Forces.Count; i++)
            {
                force += Forces[i];
            }
            Forces.Clear();

            var acceleration = force / Mass;
            Velocity += acceleration;
            this.LastVelocity = Velocity;
            var position = this.position;
            this.lastPosition = position;
            position += Velocity * Time.fixedDeltaTime;

            if (position.z < 5.56f && position.z > -5.56f && position.x < 11.016f && position.x > -11.2f)
            {
                this.position = new Vector3(position.x, 0.73f, position.z);
            }
            else
            {
                if (!pocket)
                {

                    var pos = this.position;
                    if (position.z >= 5.56f)
                    {
                        pos.z = 5.55f;
                    }
                    if (position.z <= -5.56f)
                    {
                        pos.z = -5.55f;
                    }
                    if (position.x >= 11.016f)
                    {
                        pos.x = 11f;
                    }
                    if (position.x <= -11.2f)
                    {
                        pos.x = -11f;
                    }

                    this.position = new Vector3(pos.x, 0.73f, pos.z); ;

                }
            }


        }




        /// <summary>
        /// Same reflection as BallRigid.applyLinecollision, measured from the position field.
        /// </summary>
        void applyLinecollision(Vector3 pos)
        {
            var minDistance = Radius;

            var dir = position - pos;
            var distance = dir.magnitude;

            var result = Vector3.Reflect(LastVelocity, dir.normalized);
            Velocity = result.normalized * LastVelocity.magnitude;

        }
    



    }
}
