// Stand-in for ProCamera2D (Luis Pedro Fonseca): the camera follows the influence-weighted average of its targets.
// The game is top-down on the XZ plane: the camera's horizontal axis is x, its vertical axis is z, its height is kept.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        /// <summary>With a duration, the target's influence grows from 0 over that time.</summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            CameraTargets.Add(target);
            if (duration > 0f)
            {
                target.TargetInfluenceH = target.TargetInfluenceV = 0f;
                StartCoroutine(AdjustInfluence(target, targetInfluenceH, targetInfluenceV, duration, false));
            }
            return target;
        }

        /// <summary>With a duration, the target's influence fades to 0 over that time before it is removed.</summary>
        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            var target = CameraTargets.Find(t => t.TargetTransform == targetTransform);
            if (target == null) return;
            if (duration > 0f) StartCoroutine(AdjustInfluence(target, 0f, 0f, duration, true));
            else CameraTargets.Remove(target);
        }

        public void RemoveAllCameraTargets(float duration = 0f)
        {
            foreach (var target in CameraTargets.ToArray()) RemoveCameraTarget(target.TargetTransform, duration);
        }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            transform.position = new Vector3(cameraPos.x, transform.position.y, cameraPos.y);
        }

        IEnumerator AdjustInfluence(CameraTarget target, float influenceH, float influenceV, float duration, bool remove)
        {
            float startH = target.TargetInfluenceH, startV = target.TargetInfluenceV;
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                target.TargetInfluenceH = Mathf.Lerp(startH, influenceH, t / duration);
                target.TargetInfluenceV = Mathf.Lerp(startV, influenceV, t / duration);
                yield return null;
            }
            target.TargetInfluenceH = influenceH;
            target.TargetInfluenceV = influenceV;
            if (remove) CameraTargets.Remove(target);
        }

        // Influences adding up to less than 1 leave the rest of the weight on where the camera already is.
        void LateUpdate()
        {
            if (CameraTargets.Count == 0) return;
            Vector3 position = transform.position;
            float h = 0f, v = 0f, totalH = 0f, totalV = 0f;
            foreach (var target in CameraTargets)
            {
                Vector3 p = target.TargetTransform.position;
                h += (p.x + target.TargetOffset.x) * target.TargetInfluenceH;
                v += (p.z + target.TargetOffset.y) * target.TargetInfluenceV;
                totalH += target.TargetInfluenceH;
                totalV += target.TargetInfluenceV;
            }
            h = totalH < 1f ? h + position.x * (1f - totalH) : h / totalH;
            v = totalV < 1f ? v + position.z * (1f - totalV) : v / totalV;
            transform.position = new Vector3(h, position.y, v);
        }
    }

    /// <summary>A zone that zooms the camera; the scripts only set its TargetZoom.</summary>
    public class ProCamera2DTriggerZoom : MonoBehaviour
    {
        public float TargetZoom = 1.5f;
    }
}
