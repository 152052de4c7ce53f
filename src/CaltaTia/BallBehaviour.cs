/*
 * Drives the player's cue on the pool table. It listens to static BaseGameManager events to rotate
 * the aim, place the stick, show or hide the ball-in-hand marker and fire the white ball through
 * billiard.Input. Every redraw runs CheckTrajectory, which asks Billiard for the contact point and
 * then positions a ghost ball and three guide lines. The shared dir field is the aim used by the
 * stick, the guides and the shot force. While SideToPlay is 0 and Photon is connected, cue choice,
 * aim and hiding are mirrored to other clients through RPCs that redraw the same visuals there.
 */
using System;
using CaltaTia;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

namespace CaltaTia
{
    public class BallBehaviour: MonoBehaviour
    {
        public float MaxForce=4f;
        /// <summary>
        /// Shots whose LaunchDistance is below this are not fired, and the cue is re-enabled
        /// instead.
        /// </summary>
        public float ForceNeededToShot=1f;
        /// <summary>
        /// Added to the cue's power and the current Cue_Power to form the launch distance in
        /// onFireBall.
        /// </summary>
        public float MinForce=1;
        /// <summary>
        /// Pull-back of the stick: the stick is drawn StickDistance/2 behind the white ball along
        /// dir, so the cap of 10 used by onFireBall and onCueRotation puts it 5 units back.
        /// </summary>
        public float StickDistance=5;
        /// <summary>
        /// Added to the cue's aim when sizing the object-ball guide in CheckTrajectory.
        /// </summary>
        float minAim = 3;

        public GameObject Stick;
        public GameObject Hand;

        public GameObject whiteLine;
        public GameObject otherLine;
        PhysicsEngine engine;

        Billiard billiard;
        public GameObject Clone;
        Vector3 lastMouse;
        Vector3 clickMousePos;

        /// <summary>
        /// Current aim direction on the XZ plane; the stick, the trajectory and the shot force all
        /// read it.
        /// </summary>
        Vector3 dir;
        float dist;
        float defaultStickDistance;

        public GameObject DirectionLine;
        public GameObject InputTrajectory;
        PhotonView photonView;

    // Start is called before the first frame update
    void Start()
    {
        photonView = PhotonView.Get(this);
        // Unity runs Awake before Start, so Awake placed the stick with the inspector value; from
        // here on, redraws start with the stick at the ball until power is applied.
        StickDistance = 0;

    }

        private void Awake()
        {

            billiard=Billiard.Instance;
            engine = billiard.engine;

            defaultStickDistance = 0;

            // The default aim along +x matches angle 90 below, since onCueRotation turns an angle
            // into (sin, 0, cos), and sin 90° = 1, cos 90° = 0.
            dir = new Vector3(1, 0, 0);
            Stick.transform.position = (billiard.WhiteBall).transform.position;
            Stick.transform.position -= (dir.normalized) * (StickDistance / 2);

            Stick.transform.position = new Vector3(Stick.transform.position.x, 1.9f, Stick.transform.position.z);

            // Looking at a point one unit ahead of the ball, at the stick's own height of 1.9,
            // keeps the stick level while it points along dir.
            Vector3 up = (billiard.WhiteBall).transform.position + dir.normalized;
            up.y = 1.9f;
            Stick.transform.LookAt(up);
            CheckTrajectory(dir);
            billiard.WhiteBall.angle = 90;

            // The ball-in-hand marker starts hidden; onShowController shows it on a foul.
            if (Hand.activeSelf)
            {
                Hand.SetActive(false);
            }


        }


        public void onPlayerTurn(int pi)
        {

        }

      


        /// <summary>
        /// Every handler added here is removed in OnDisable; the two lists must stay matched, or a
        /// disabled object keeps receiving the static events.
        /// </summary>
        public void OnEnable()
        {

            BaseGameManager.onCallOnPocket += StartCallOnPocket;
            BaseGameManager.onSelectPocket += UserSelectPocket;
            BaseGameManager.onShowController += onShowController;
            BaseGameManager.onHideController += onHideController;
            BaseGameManager.onCueRotation += onCueRotation;
            BaseGameManager.onFireBall += onFireBall;
            BaseGameManager.onPlayerTurn += onPlayerTurn;


            BaseGameManager.onUpdateCue += onUpdateCue;

        }

        public void OnDisable()
        {
            BaseGameManager.onCallOnPocket -= StartCallOnPocket;
            BaseGameManager.onSelectPocket -= UserSelectPocket;
            BaseGameManager.onShowController -= onShowController;
            BaseGameManager.onHideController -= onHideController;
            BaseGameManager.onCueRotation -= onCueRotation;
            BaseGameManager.onFireBall -= onFireBall;
            BaseGameManager.onPlayerTurn -= onPlayerTurn;

            BaseGameManager.onUpdateCue -= onUpdateCue;
        }

        private void onUpdateCue(Cue s)
        {
            // The sprite is loaded by the cue's Stick number from the Resources folder Cue/, so
            // the asset name must equal that number.
            Stick.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite= Resources.Load<Sprite>("Cue/"+s.Stick);

            PoolGameManager.getInstance.CurrentCue = new Cue(s.Stick, s.Spin, s.power, s.aim, s.validity, s.rechrage);
            BaseGameManager.updateCueValidity("" + PoolGameManager.getInstance.CurrentUser.CurrentCue.validity);

            try
            {
                // Only the local shooter (side 0) pushes its cue to the others, and only while
                // connected; an exception from the RPC is discarded, so the local update still
                // stands.
                if (Billiard.SideToPlay == 0 && PhotonNetwork.IsConnected)
                {
                    photonView.RPC("onUpdateCueOpponent", RpcTarget.Others, s.Stick, s.Spin, s.power, s.aim, s.validity, s.rechrage);

                }
            }
            catch (Exception e) { }

        }
        [PunRPC]
        void onUpdateCueOpponent(int s, float  spin, float pwer, float aim, int val,int re)
        {
            // Runs on the other clients and mirrors the shooter's cue, so the power and aim used
            // there match.
            PoolGameManager.getInstance.CurrentCue = new Cue(s,spin,pwer,aim,val,re);
            Stick.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Cue/" + s);

        }

        void onFireBall()
        {
            // Caps the visual pull-back at 10: a Cue_Power of 14 draws the stick as if it were 10,
            // while the full 14 still goes into LaunchDistance.
            StickDistance = BaseGameManager.Cue_Power>10? 10: BaseGameManager.Cue_Power;

            VisualizeStick(dir);




            // fireAction is cleared before use, so one request fires at most one shot even if this
            // handler runs again.
            if (BaseGameManager.fireAction)
            {
                BaseGameManager.fireAction = false;

                {

                        // Example: cue power 2, MinForce 1 and Cue_Power 5 give 8, and 24 on the
                        // break.
                        float LaunchDistance = PoolGameManager.getInstance.CurrentCue.power + MinForce + BaseGameManager.Cue_Power;

                   if (Billiard.IsBreaking) {
                        LaunchDistance *= 3;

                    }

                        if (LaunchDistance >= ForceNeededToShot)
                        {
                            Vector3 force = (dir.normalized) * LaunchDistance;
                            
                           // Each component is rounded to three decimals, so a direction of
                           // (0.70711, 0, 0.70711) at distance 8 is passed as (5.657, 0, 5.657).
                           var x = (float)Math.Round(force.x, 3);
                           var y = (float)Math.Round(force.y, 3);
                            var z = (float)Math.Round(force.z, 3);
                             force = new Vector3(x, y, z);


                            billiard.Input(force, true);

                            // After the shot, the stick returns to its rest distance, the controls
                            // are hidden and the stored power is cleared for the next turn.
                            StickDistance = defaultStickDistance;
                            VisualizeStick(dir);
                            onHideController();
                            BaseGameManager.Cue_Power = 0;

                        }
                        else
                        {
                         // The shot was too weak to fire, so the cue stays usable and the player
                         // can try again.
                         BaseGameManager.isCueEnable = true;

                        }
                

                }
            }
        }

    

        void UserSelectPocket(string name)
        {
            EnableVisual();
        }

        void StartCallOnPocket()
        {
            DisableVisual();
        }

        //Show stick, input trajectory, direction before shoving ball

        void onShowController()
        {

            // Unlocks rotation input before the visuals are drawn.
            BaseGameManager.isCueEnable = true;
            EnableVisual();

            if (Billiard.Foul)
            {
                // On a foul the player gets ball in hand, shown 0.5 units to the +x side of the
                // white ball at height 2. The exception is the break when SideToPlay is 1, where
                // the hand stays hidden.
                if (Billiard.IsBreaking && Billiard.SideToPlay == 1)
                {
                    Hand.SetActive(false);
                }
                else if (!Hand.activeSelf)
                {
                    Hand.SetActive(true);
                    Hand.transform.position = new Vector3((billiard.WhiteBall).transform.position.x+ 0.5f, 2, (billiard.WhiteBall).transform.position.z);
                }
                else
                {
                    Hand.transform.position = new Vector3((billiard.WhiteBall).transform.position.x+ 0.5f, 2, (billiard.WhiteBall).transform.position.z);
                }

            }






        }

        void onHideController()
        {
            // Mirrors onShowController: on a foul the hand stays visible while the other controls
            // go away, except on the break for side 1; with no foul the hand is hidden.
            if (Billiard.Foul)
            {
                if (!Hand.activeSelf)
                {

                    Hand.SetActive(true);

                    if (Billiard.IsBreaking && Billiard.SideToPlay == 1)
                    {
                        Hand.SetActive(false);
                    }
                }
            }
            else
            {
                if (Hand.activeSelf)
                {
                    Hand.SetActive(false);
                }
            }
            // DisableVisual also clears isCueEnable and notifies the other clients.
            DisableVisual();

        }



        public void VisualizeStick(Vector3 dir)
        {


            // EnableVisual calls back into this method when it has to switch on Clone or Stick. It
            // switches them on first, so the nested call finds them active and does not recurse
            // again.
            EnableVisual();

            // With the stick inactive, nothing is moved and dir keeps its old value.
            if (Stick.activeSelf)
            {
                this.dir = dir;

                Stick.transform.position = (billiard.WhiteBall).transform.position;
                Stick.transform.position -= (this.dir.normalized) * (StickDistance / 2);

                Stick.transform.position = new Vector3(Stick.transform.position.x, 1.9f, Stick.transform.position.z);

                Vector3 up = (billiard.WhiteBall).transform.position + this.dir.normalized;
                up.y = 1.9f;
                Stick.transform.LookAt(up);
                CheckTrajectory(this.dir);


               
                // Only the local shooter streams aim and ball-in-hand state; receivers draw it in
                // UpdateUserInput.
                if (Billiard.SideToPlay == 0 && PhotonNetwork.IsConnected)
                {

                    photonView.RPC("UpdateUserInput", RpcTarget.Others, dir, Hand.activeSelf);

                }

                if (Hand)
                {
                    Hand.transform.position = new Vector3((billiard.WhiteBall).transform.position.x + 0.5f, 2, (billiard.WhiteBall).transform.position.z);

                }

            }
            
        }

        [PunRPC]
        void UpdateUserInput(Vector3 dir,bool value)
        {

            EnableVisual();

            if (!Stick.activeSelf)
            {
                Stick.SetActive(true);
            }
            this.dir = dir;

            Stick.transform.position = (billiard.WhiteBall).transform.position;
            Stick.transform.position -= (this.dir.normalized) * (StickDistance / 2);

            Stick.transform.position = new Vector3(Stick.transform.position.x, 1.9f, Stick.transform.position.z);

            Vector3 up = (billiard.WhiteBall).transform.position + this.dir.normalized;
            up.y = 1.9f;
            Stick.transform.LookAt(up);
            CheckTrajectory(this.dir);

            if (Hand)
            {
                // Hand visibility follows the shooter's exactly, so the ball-in-hand marker
                // appears and disappears with theirs.
                Hand.SetActive(value);

                if (value)
                {
                    Hand.transform.position = new Vector3((billiard.WhiteBall).transform.position.x + 0.5f, 2, (billiard.WhiteBall).transform.position.z);
                }

            }


        }


        void onCueRotation(float a)
        {
            // Only the local side with an enabled cue turns, and only by positive steps read from
            // CueRotation.angle. That value is zeroed so each step is applied once.
            if (Billiard.SideToPlay == 0 && BaseGameManager.isCueEnable)
            {
                if (CueRotation.angle > 0)
                {
                    billiard.WhiteBall.angle += CueRotation.angle;
                    CueRotation.angle = 0;

                    // Example: 350 + 20 = 370 wraps to 10, and dir becomes (sin 10°, 0, cos 10°) ≈
                    // (0.174, 0, 0.985); an angle of 0° aims along +z.
                    if (billiard.WhiteBall.angle > 360)
                    {
                        billiard.WhiteBall.angle = billiard.WhiteBall.angle - 360;
                    }
                    if (billiard.WhiteBall.angle < 0)
                    {
                        billiard.WhiteBall.angle = 360 - billiard.WhiteBall.angle;
                    }

                    float radian = billiard.WhiteBall.angle * Mathf.PI / 180.0f;
                    float x = Mathf.Sin(radian);
                    float z = Mathf.Cos(radian);
                    dir = new Vector3(x, 0, z);
                    StickDistance = BaseGameManager.Cue_Power >10? 10: BaseGameManager.Cue_Power;
                    VisualizeStick(dir);

                }
            }

        }




        /// <summary>
        /// Returns the angle in [0, 360) from 'from' to 'to' as seen from the white ball on the XZ
        /// plane. Vector2.Angle gives 0 to 180, and the cross product of the two flat vectors has
        /// only a z part; when that part is positive, the result is mirrored. Example: q = (1, 0)
        /// and c = (0, 1) give 90, cross z = 1, so 270 is returned.
        /// </summary>
        public float getAngle(Vector3 to, Vector3 from)
        {
            Vector2 fromLine = new Vector2(from.x, from.z);
            Vector2 toLine = new Vector2(to.x, to.z);

            Vector2 whitepos = new Vector2(billiard.WhiteBall.transform.position.x, billiard.WhiteBall.transform.position.z);

            Vector2 q = fromLine - whitepos;
            Vector2 c = toLine - whitepos;
            var theta = Vector2.Angle(q, c);
            if (Vector3.Cross(q, c).z > 0)
                theta = 360 - theta;
            return theta;
        }

        public void DisableVisual()
        {
            // Clearing isCueEnable blocks onCueRotation until onShowController runs again.
            BaseGameManager.isCueEnable = false;
            if (Clone.gameObject.activeSelf)
            {   
                Clone.gameObject.SetActive(false);
            }

            if (InputTrajectory.activeSelf)
            {
                InputTrajectory.SetActive(false);
            }
            if (Stick.gameObject.activeSelf)
            {
                Stick.gameObject.SetActive(false);
            }
            CueControls.HidePanel();

            if (Billiard.SideToPlay == 0 && PhotonNetwork.IsConnected)
            {

                photonView.RPC("DisableVisualOpponent", RpcTarget.Others);

            }


        }

        [PunRPC]
        void DisableVisualOpponent()
        {
            // Hides the same objects as DisableVisual, but leaves isCueEnable alone and sends no
            // further RPC.
            if (Clone.gameObject.activeSelf)
            {
                Clone.gameObject.SetActive(false);
            }

            if (InputTrajectory.activeSelf)
            {
                InputTrajectory.SetActive(false);
            }
            if (Stick.gameObject.activeSelf)
            {
                Stick.gameObject.SetActive(false);
            }
            CueControls.HidePanel();

        }


        public void EnableVisual()
        {
            // Each object is switched on before VisualizeStick runs; VisualizeStick's own
            // EnableVisual call then finds it active and returns.
            if (!Clone.gameObject.activeSelf)
            {
                Clone.gameObject.SetActive(true);
               
                VisualizeStick(dir);


            }

            if (!InputTrajectory.activeSelf)
            {
                InputTrajectory.SetActive(true);
            }

            if (!Stick.gameObject.activeSelf)
            {
                Stick.gameObject.SetActive(true);
                VisualizeStick(dir);
            }

        }



        void updateDirectionLine(Vector3 whiteBallDirection, Vector3 hitPoint, Vector3 otherBallDirection)
        {

        }
        /// <summary>
        /// Stretches a line sprite between two points at height 1.5. The object sits at the
        /// midpoint and faces the end point, and its child sprite gets a width equal to the
        /// distance and a height of 0.15. Example: (0,0,0) to (4,0,0) gives centre (2,1.5,0) and
        /// width 4; equal points give width 0, which collapses the line.
        /// </summary>
        private void DrawLine(GameObject bject, Vector3 init, Vector3 final)
        {
            init = new Vector3(init.x, 1.5f, init.z);
            final = new Vector3(final.x, 1.5f, final.z);
            Vector3 newpos = (init + final) / 2.0f;
            bject.transform.position = new Vector3(newpos.x, 1.5f, newpos.z);
            bject.transform.LookAt(final);
            bject.transform.GetChild(0).GetComponent<SpriteRenderer>().size = new Vector2(Vector3.Distance(init, final), .15f);
        }

        public bool CheckTrajectory(Vector3 dir)
        {

            // The ghost-ball contact point, targetPos, comes from billiard.CheckTrajectory; the
            // aim line runs from the white ball at height 0.73 to that point, and DrawLine then
            // lifts both ends.
            Vector3 initialPosition = new Vector3(billiard.WhiteBall.transform.position.x, 0.73f, billiard.WhiteBall.transform.position.z);
            Vector3 hitPoint,  direction, direction2;
            Vector3 targetPos;
            GameObject otherobj;
            billiard.CheckTrajectory(billiard.WhiteBall.transform.position, dir, billiard.WhiteBall.Radius, billiard.WhiteBall.gameObject, out hitPoint, out targetPos, out direction, out direction2, out otherobj, Billiard.CheckType.Both, 1f);


          
            DrawLine(DirectionLine, initialPosition, targetPos);
            // Both deflection lines start collapsed to zero length and the ghost ball starts
            // white; they are stretched or turned red only if an object ball is hit.
            DrawLine(whiteLine, (targetPos + (direction * 0.2f)), (targetPos + (direction * 0.2f)));
            DrawLine(otherLine, (targetPos + (direction2)), (targetPos + (direction2)));
            Clone.transform.position = new Vector3(targetPos.x, Clone.transform.position.y, targetPos.z);
            Clone.GetComponent<MeshRenderer>().material.color = Color.white;
            engine.WhiteBallhitPoint = targetPos;
            otherLine.gameObject.SetActive(true);



            if ( otherobj && otherobj.tag=="Ball")
            {
                BallRigid ball = otherobj.GetComponent<BallRigid>();
                // The engine keeps the first target ball and its position.
                engine.FirstTragetBall = ball.transform.position;

                engine.TargetBall = ball;



                // Draws the white ball's deflection line from 0.2 to 1 unit along its new
                // direction.
                DrawLine(whiteLine, (targetPos + (direction * 0.2f)), (targetPos + direction));
                
                // Counts the pocketed balls of the current player's group.
                int remainingball = 0;

                for(int i=0;i< billiard.BallInHoles.Count; i++)
                {
                    if (billiard.BallInHoles[i].info.Type == billiard.PlayerBallType[Billiard.SideToPlay])
                    {
                        remainingball++;
                    }
                }

                 // With seven or more of them pocketed, only the black gets a guide; any other
                 // ball turns the ghost red and its line stays collapsed.
                 if (remainingball >= 7)
                    {
                        if (ball.info.Type== BallType.Black)
                    {

                            DrawLine(otherLine, (targetPos + (direction2 * .5f)), (targetPos + (direction2 * ball.Radius * (PoolGameManager.getInstance.CurrentCue.aim + minAim))));
                        }
                    else
                        {
                        Clone.GetComponent<MeshRenderer>().material.color = Color.red;
                          DrawLine(otherLine, (targetPos + (direction2)), (targetPos + (direction2)));
                         }
                    }
                else if ((ball.info.Type != billiard.PlayerBallType[Billiard.SideToPlay] && billiard.PlayerBallType[Billiard.SideToPlay] != BallType.None)|| (ball.info.Type == BallType.Black && billiard.PlayerBallType[Billiard.SideToPlay] == BallType.None))
                    {

                      // Red when the ball is outside the player's group once a group is assigned,
                      // or is the black while no group is assigned.
                      Clone.GetComponent<MeshRenderer>().material.color = Color.red;
                      DrawLine(otherLine, (targetPos + (direction2)), (targetPos + (direction2)));
                    }
                    else
                    {

                        // Valid target: the guide runs from 0.5 to Radius*(aim + minAim) along the
                        // object ball's path, so with radius 1, aim 2 and minAim 3 it ends 5 units
                        // out.
                        DrawLine(otherLine, (targetPos + (direction2 * .5f)), (targetPos + (direction2 * ball.Radius * (PoolGameManager.getInstance.CurrentCue.aim + minAim))));

                    }
                
            }
            
   

            // Returns false on every path; the result shows only through the drawn lines and the
            // engine fields set above.
            return false;
        }

 
    }
}
