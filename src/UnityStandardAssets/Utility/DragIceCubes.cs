/*
 * Lets the player drag 2D rigidbodies with the mouse. A press over a non-kinematic body attaches
 * it by a spring joint to a hidden kinematic dragger body. A coroutine then moves the dragger with
 * the pointer until the button is released.
 */
using System.Collections;

namespace UnityStandardAssets.Utility
{
    public class DragIceCubes : UnityEngine.MonoBehaviour
    {
        const float k_Frequency = 3;
        const float k_Damper = 0.1f;
        const float k_Drag = 20;
        const float k_AngularDrag = 2;
        const float k_Distance = 0.2f;
        UnityEngine.SpringJoint2D m_SpringJoint;

        private void Update()
        {
            // Make sure the user pressed the mouse down
            if (!UnityEngine.Input.GetMouseButtonDown(0))
            {
                return;
            }

            var mainCamera = FindCamera();

            // We need to actually hit an object
            UnityEngine.RaycastHit2D hit = UnityEngine.Physics2D.Raycast(mainCamera.ScreenPointToRay(UnityEngine.Input.mousePosition).origin,
                                                                         mainCamera.ScreenPointToRay(UnityEngine.Input.mousePosition).direction);
            if (!hit.rigidbody || hit.rigidbody.isKinematic)
            {
                return;
            }

            // The dragger object is created once and reused for every later drag.
            if (!m_SpringJoint)
            {
                UnityEngine.GameObject go = new UnityEngine.GameObject("Rigidbody dragger");
                UnityEngine.Rigidbody2D body = go.AddComponent<UnityEngine.Rigidbody2D>();
                m_SpringJoint = go.AddComponent<UnityEngine.SpringJoint2D>();
                body.isKinematic = true;
            }

            m_SpringJoint.transform.position = hit.point;
            m_SpringJoint.anchor = UnityEngine.Vector3.zero;
            m_SpringJoint.autoConfigureDistance = false;
            m_SpringJoint.dampingRatio = k_Damper;
            m_SpringJoint.distance = k_Distance;
            m_SpringJoint.frequency = k_Frequency;
            // With breakForce at float.MaxValue the joint does not break, however hard the body is
            // pulled.
            m_SpringJoint.breakForce = float.MaxValue;
            m_SpringJoint.connectedBody = hit.rigidbody;
            // hit.distance sets how far along each later pointer ray the dragger is placed.
            StartCoroutine("DragObject", hit.distance);
        }


        private IEnumerator DragObject(float distance)
        {
            // High drag during the drag damps the spring's pull on the body; the old values are
            // restored on release.
            var oldDrag = m_SpringJoint.connectedBody.drag;
            var oldAngularDrag = m_SpringJoint.connectedBody.angularDrag;
            m_SpringJoint.connectedBody.drag = k_Drag;
            m_SpringJoint.connectedBody.angularDrag = k_AngularDrag;
            var mainCamera = FindCamera();
            while (UnityEngine.Input.GetMouseButton(0))
            {
                var ray = mainCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);
                m_SpringJoint.transform.position = ray.GetPoint(distance);
                yield return null;
            }
            // The body may have been destroyed during the drag, for example by an IceCube leaving
            // the view, and then nothing is restored.
            if (m_SpringJoint.connectedBody)
            {
                m_SpringJoint.connectedBody.drag = oldDrag;
                m_SpringJoint.connectedBody.angularDrag = oldAngularDrag;
                m_SpringJoint.connectedBody = null;
            }
        }


        private UnityEngine.Camera FindCamera()
        {
            if (GetComponent<UnityEngine.Camera>())
            {
                return GetComponent<UnityEngine.Camera>();
            }

            // A camera on this object takes precedence over Camera.main.
            return UnityEngine.Camera.main;
        }
    }
}
