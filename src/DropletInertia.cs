/*
 * Part module that, while its persisted flag is on, forces the vessel every physics step toward
 * zero velocity along its local x and z axes, reverses backward motion along local y, and adds
 * forces from control input. The flag is flipped by the GUI events or the toggle action and read
 * in OnFixedUpdate; another action runs one SyncVel on demand.
 */
using UnityEngine;

public class DropletInertia : PartModule
{
    //激活的标记
    [KSPField(isPersistant = true)]
    public bool IsActivaed = false;

    //Action栏中的操作
    [KSPAction("#autoLOC_droplet_inertia_toggle")]
    private void ActionActivate(KSPActionParam param)
    {
        // Going through Activate and Deactivate keeps the two GUI buttons in step with the flag.
        if (IsActivaed)
        {
            Deactivate();
        }
        else
        {
            Activate();
        }
    }

    //Action栏中的操作
    [KSPAction("#autoLOC_droplet_turn")]
    private void turn(KSPActionParam param)
    {
        // Applies one correction step whether or not the module is active.
        SyncVel();
    }

    //事件：激活
    [KSPEvent(name = "Activate", guiName = "#autoLOC_droplet_inertia_active", active = true, guiActive = true)]
    public void Activate()
    {
        part.force_activate();
        IsActivaed = true;
        Events["Deactivate"].guiActive = true;
        Events["Activate"].guiActive = false;
    }

    //事件：关闭
    [KSPEvent(name = "Deactivate", guiName = "#autoLOC_droplet_inertia_deactive", active = true, guiActive = false)]
    public void Deactivate()
    {
        IsActivaed = false;
        Events["Deactivate"].guiActive = false;
        Events["Activate"].guiActive = true;
    }

    public override void OnStart(StartState state)
    {
        part.stagingIcon = "LIQUID_ENGINE";
        if (state != StartState.Editor && state != StartState.None)
        {
            enabled = true; //启用OnFixedUpdate函数
            part.force_activate(); //激活部件
        }
    }

    //每FixedUpdate后执行
    public override void OnFixedUpdate()
    {
        if (IsActivaed == true)
        {
            SyncVel();
        }
    }

    //使飞船的所有部分的速度矢量同步
    public void SyncVel()
    {
        Vector3 SrfVelocity = vessel.GetSrfVelocity(); //飞船的速度
        Vector3 VelLocal = vessel.transform.InverseTransformDirection(SrfVelocity);//飞船局部坐标系下的速度
        float gear = 0;

        // Only backward motion along local y is handled, and gear 2 reverses it rather than
        // stopping it: y = -3 m/s gives +6 m/s along up, leaving +3.
        if (VelLocal.y < 0) gear = 2;
        // The plus vector is the velocity change wanted this step,
        // e.g. 2 m/s sideways gives -2 m/s along right.
        Vector3 plus = VelLocal.x * -vessel.transform.right + VelLocal.z * -vessel.transform.forward + VelLocal.y * -vessel.transform.up * gear;

        //给机体每一个部分的质心施加一个力，使每个部分保持速度一致
        for (int i = 0; i < vessel.parts.Count; i++)
        {
            Part p_i = vessel.parts[i];
            // Dividing by fixedDeltaTime makes force times step over mass equal plus, so each part
            // gets the whole change in one step; parts without full physics or a rigidbody are
            // skipped.
            if (p_i.physicalSignificance == Part.PhysicalSignificance.FULL && p_i.rb != null)
                p_i.AddForce(plus * p_i.rb.mass / Time.fixedDeltaTime);
        }

        // An input of 1 becomes 50 units opposite that axis; scaling by mass below gives every
        // part the same acceleration.
        float rollPls = -vessel.ctrlState.Y * 50f;
        float yawPls = -vessel.ctrlState.X * 50f;
        float pitchPls = -vessel.ctrlState.Z * 50f;

        Vector3 geeForce = FlightGlobals.getGeeForceAtPosition(vessel.transform.position); //质点所在处的重力加速度

        //控制一个向各个方向的力
        Vector3 ctrlForce = vessel.ReferenceTransform.up * pitchPls + vessel.ReferenceTransform.forward * rollPls + vessel.ReferenceTransform.right * yawPls;

        //给机体每一个部分的质心施加控制力
        for (int i = 0; i < vessel.parts.Count; i++)
        {
            Part p_i = vessel.parts[i];
            if (p_i.physicalSignificance == Part.PhysicalSignificance.FULL && p_i.rb != null)
                p_i.AddForce(ctrlForce * p_i.rb.mass);
        }
    }
}
