/*
 * Animates an expanding ring on an engine part: while the engine has throttle and is not shut
 * down, each frame recolours the ring from how far its first child has moved. It also restarts the
 * ring animation at an interval that depends on throttle. OnUpdate relies on the ring, its
 * Animation and the engine module found in OnStart.
 */
using UnityEngine;

namespace Droplet
{
    //火箭发动机尾焰
    public class DropletRing : PartModule
    {
        public GameObject ring;
        public ModuleEnginesFX engine;
        public static Material material = null;

        private Animation animation;
        private float Count = 0;


        public override void OnStart(StartState state)
        {
            base.OnStart(state);

            //查找环面
            ring = part.FindModelTransform("ring").gameObject;
            if (!ring) { Debug.LogError("Cant find ring !"); }

            //环的动画判断及设置
            animation = ring.GetComponent<Animation>();
            animation["engage"].speed = 3.5f;
            if (!animation) { Debug.LogError("Cant find animation !"); }

            //查找发动机
            engine = GetComponent<ModuleEnginesFX>();
            if (!engine) { Debug.LogError("Lose engine module !"); }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (HighLogic.LoadedSceneIsFlight == false) return;

            //如果发动机正在工作
            if (engine.currentThrottle > 0 && !engine.engineShutdown)
            {
                //环展开程度
                float x = (-animation.transform.GetChild(0).localPosition.y - 2.4f) / 3.6f;
                //环消失程度
                float y = -x * x + x * 2;
                //环的颜色
                Color c = new Color(Mathf.Lerp(87, 255, x) / 255, Mathf.Lerp(205, 0, x) / 255, Mathf.Lerp(255, 0, x) / 255, Mathf.Lerp(240, 0, y) / 255);
                //应用该颜色
                animation.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = c;
                //环每一波外扩的时间
                Count += Time.deltaTime * 10;

                //如果环已经很大了，关闭环的渲染
                if (x >= 0.999f)
                {
                    animation.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
                }
                // The counter rises by 10 per second, so full throttle starts a wave every 0.4 s;
                // throttle is clamped at 0.2, which caps the gap at 2 s.
                if (Count > 4 / Mathf.Clamp(engine.currentThrottle, 0.2f, 1))
                {
                    //打开环的渲染
                    animation.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                    //播放动画
                    animation.Play();
                    Count = 0;
                }
            }
            //关闭环的渲染
            else
            {
                animation.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
                animation.Stop();
            }
        }
    }
}
