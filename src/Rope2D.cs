/*
 * Builds and draws a 2D cable from a Start child to a jack on attachedObject. In the editor, while
 * not playing, every Update rebuilds segmentCount jointed segment objects and resets the attached
 * object's length joints to the current distance. In play mode it only turns the spring on or off
 * by distance. In both modes the line renderer gets each segment position plus the jack and
 * jack-in points.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Rope2D : MonoBehaviour 
{
	public int segmentCount = 10;
	public float grabStrength = 25f;
	public float ropeMass = 0.1f;
	public float linearDrag;
	public float angularDrag = 0.05f;
	public float ropeColliderRadius = 0.5f;
	public float compensateStrechingSpring = 0.1f;
	public float compensateStrechingFixed = 0.1f;
	public bool useSpringToGrab;
	public PhysicsMaterial2D ropeMaterial;
	public Transform attachedObject;
	
	private float initialDistanceToAttachedBody;
	private float initialRopeSpringFrequency;

	static string segmentContainerName = "Segment Container";
	static string startPointName = "Start";
	static string segmentName = "Segment ";
	static string lineRendererName = "Line Renderer";
	static string ropeLayerName = "Rope";
	
	Transform startPoint;
	Vector3 endPoint;
	
	
	Transform segmentContainer;
	Transform lineRenderer;

	void Start(){
		// Kept so Update can restore the spring's frequency after nearly zeroing it.
		initialRopeSpringFrequency = attachedObject.GetComponent<SpringJoint2D>().frequency;
	}

	void Update () 
	{
		startPoint = transform.Find(startPointName);

		Transform guitarJack = attachedObject.Find ("gitarre").Find("Guitar Jack");
		endPoint = guitarJack.position;
		lineRenderer = transform.Find (lineRendererName);
		// segmentCount + 2 vertices: one per segment, then Guitar Jack and Guitar Jack In.
		lineRenderer.GetComponent<UnityEngine.LineRenderer> ().SetVertexCount (segmentCount + 2);
		lineRenderer.GetComponent<LineRenderer>().sortingLayerName = "Cable";
		createSegmentContainer ();

		if (!Application.isPlaying) 
		{
			createSegments ();				
			limitRopeLength ();
		}
		else 
		{
			// While the rope is shorter than the spring's rest distance, the spring is made almost
			// inert, so it only pulls back once stretched past that length.
			if(Vector3.Distance(startPoint.position, endPoint) < attachedObject.GetComponent<SpringJoint2D>().distance){
				attachedObject.GetComponent<SpringJoint2D>().frequency = 0.0000001f;
			}else{
				attachedObject.GetComponent<SpringJoint2D>().frequency = initialRopeSpringFrequency;
			}


		}
		
		int i = 0;
		// Walks direct children in order; the vertex count assumes the container holds exactly
		// segmentCount children.
		foreach (Transform segment in segmentContainer)
		{
			lineRenderer.GetComponent<UnityEngine.LineRenderer> ().SetPosition (i, segment.position);
			i++;
		}
		lineRenderer.GetComponent<UnityEngine.LineRenderer> ().SetPosition (i, endPoint);
		i++;
		lineRenderer.GetComponent<UnityEngine.LineRenderer> ().SetPosition (i, attachedObject.Find ("gitarre").Find ("Guitar Jack In").position);
	}


	void createSegmentContainer()
	{
		segmentContainer = transform.Find (segmentContainerName);
		if (segmentContainer == null)
		{
			// Created on demand and parented here, so later Find calls return it instead of making
			// another.
			segmentContainer = new GameObject(segmentContainerName).transform;
			segmentContainer.transform.parent = transform;
		}
	}

	void createSegments()
	{
		// Divides the straight span into equal steps; e.g. a 10-unit span with 10 segments places
		// each new segment 1 unit further along.
		Vector2 segmentDistance = (endPoint - startPoint.position)/segmentCount;
		Vector2 startPointPosition = startPoint.position;

		destroyChildren (segmentContainer);

		Transform newSegment;
		Transform newLastSegment;

		// Each new joint connects to the previous body, starting from the Start point, so the
		// chain runs from Start to the last segment.
		newLastSegment = startPoint;

		for (int i = 0; i < segmentCount; i++)
		{
			if(i == 0){
				newSegment = new GameObject(segmentName + " Start").transform;

			}else{
				newSegment = new GameObject(segmentName + i).transform;
			}



			if(useSpringToGrab && i == 0){
				// Adding a 2D joint also adds a Rigidbody2D, which the GetComponent<Rigidbody2D>
				// calls below rely on.
				newSegment.gameObject.AddComponent<SpringJoint2D>();
				newSegment.transform.position = startPointPosition;
				newSegment.transform.parent = segmentContainer.transform;
				
				newSegment.GetComponent<SpringJoint2D>().connectedBody = newLastSegment.GetComponent<Rigidbody2D>();
				// The anchor is computed after position and parent are set, so it is the previous
				// body's position in the segment's final local space.
				newSegment.GetComponent<SpringJoint2D>().anchor = newSegment.InverseTransformPoint(newLastSegment.position);
				newSegment.GetComponent<SpringJoint2D>().frequency = grabStrength;
			}else{
				newSegment.gameObject.AddComponent<HingeJoint2D>();
				newSegment.transform.position = startPointPosition;
				newSegment.transform.parent = segmentContainer.transform;
				
				newSegment.GetComponent<HingeJoint2D>().connectedBody = newLastSegment.GetComponent<Rigidbody2D>();
				newSegment.GetComponent<HingeJoint2D>().anchor = newSegment.InverseTransformPoint(newLastSegment.position);
			}
			
			
			newSegment.gameObject.AddComponent<CircleCollider2D>();
			newSegment.GetComponent<CircleCollider2D>().radius = ropeColliderRadius;
			newSegment.GetComponent<CircleCollider2D>().sharedMaterial = ropeMaterial;
			
			newSegment.GetComponent<Rigidbody2D>().mass = ropeMass;
			newSegment.GetComponent<Rigidbody2D>().drag = linearDrag;
			newSegment.GetComponent<Rigidbody2D>().angularDrag = angularDrag;
			newSegment.GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.Interpolate;
			newSegment.gameObject.layer = LayerMask.NameToLayer(ropeLayerName);
			// Tagged so DontPushThroughWalls ignores segments touching it and does not stop the
			// drag.
			newSegment.gameObject.tag = "DontStopDrag";

			newLastSegment = newSegment;
			startPointPosition = startPointPosition + segmentDistance;
		}

		// The attached object's own hinge joins it to the last segment at the jack point, closing
		// the chain.
		HingeJoint2D attachedObjectHinge = attachedObject.GetComponent<HingeJoint2D>();
		attachedObjectHinge.connectedBody = newLastSegment.GetComponent<Rigidbody2D>();
		attachedObjectHinge.anchor = attachedObject.InverseTransformPoint(endPoint);
		attachedObjectHinge.connectedAnchor = attachedObjectHinge.connectedBody.transform.InverseTransformPoint(endPoint);
	}

	void limitRopeLength(){
		initialDistanceToAttachedBody = Vector3.Distance(startPoint.position, endPoint);

		SpringJoint2D attachedObjectSpring = attachedObject.GetComponent<SpringJoint2D>();
		attachedObjectSpring.anchor = attachedObject.InverseTransformPoint(endPoint);
		attachedObjectSpring.connectedBody = startPoint.GetComponent<Rigidbody2D>();
		// The allowed length is the current straight distance plus slack; the spring and the
		// distance joint each get their own compensate value.
		attachedObjectSpring.distance = initialDistanceToAttachedBody+ compensateStrechingSpring;

		DistanceJoint2D attachedObjectFixed = attachedObject.GetComponent<DistanceJoint2D>();
		attachedObjectFixed.anchor = attachedObject.InverseTransformPoint(endPoint);
		attachedObjectFixed.connectedBody = startPoint.GetComponent<Rigidbody2D>();
		attachedObjectFixed.distance = initialDistanceToAttachedBody +compensateStrechingFixed;
	}

	void destroyChildren(Transform parent){
		int count = parent.childCount;
		// Always removes child 0 because DestroyImmediate shifts the remaining children down; the
		// count is read first because it shrinks.
		for(int i = 0; i < count; i++){
			DestroyImmediate(parent.transform.GetChild(0).gameObject);
		}
	}
}
