using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Casts a fan of rays to draw the view cone and regularly checks which targets are visible; seeing
/// the player loads the game-over scene.
/// </summary>
public class FieldOfView : MonoBehaviour
{
    [Range(0,360)]
    public float angle;
    public float radius;
    public LayerMask targetLayerMask, obstacleLayerMask;
    public float meshResolution;

    // a list of targets whom are within the Field of view
    [HideInInspector]
    public List<Transform> visibleTargets = new List<Transform>();

    public MeshFilter viewMeshFilter;
    Mesh viewMesh;

    public SoundPlayer soundPlayer;
    public MusicPlayer musicPlayer;
    private bool gameOver;

    // Update is called once per frame
    void Update()
    {
        DrawFOV();
    }

    // A method to draw the field of view
    void DrawFOV()
    {
        // Example: angle 90 and meshResolution 0.5 give 45 steps of 2 degrees, so 46 rays from one
        // edge of the cone to the other.
        int stepCount = Mathf.RoundToInt(angle * meshResolution);
        float stepAngle = angle / stepCount;
        List<Vector3> viewPoints = new List<Vector3>();
        for (int i = 0; i <= stepCount; i++)
        {
            float castAngle = transform.eulerAngles.z - angle / 2 + stepAngle * i;
            CastInfo newCast = Cast(castAngle);
            viewPoints.Add(newCast.point);
        }

        // Vertex 0 is the watcher itself and the ray ends follow; each neighbouring pair forms a
        // triangle with vertex 0, so n rays give n - 1 triangles.
        int vertexCount = viewPoints.Count + 1;
        Vector3[] vertices = new Vector3[vertexCount];
        int[] triangles = new int[(vertexCount - 2) * 3];
        vertices[0] = Vector3.zero;
        for (int i = 0; i < vertexCount - 1; i++)
        {
            // Ray ends are world points, but mesh vertices are in the object's local space.
            vertices[i + 1] = transform.InverseTransformPoint(viewPoints[i]);

            if (i < vertexCount - 2)
            {
                triangles[i * 3] = 0;
                triangles[i * 3 + 1] = i + 1;
                triangles[i * 3 + 2] = i + 2;
            }
        }

        // Cleared first so the new triangle indices are never checked against the previous frame's
        // vertex array.
        viewMesh.Clear();
        viewMesh.vertices = vertices;
        viewMesh.triangles = triangles;
        viewMesh.RecalculateNormals();
    }
    // A struct to return many values within this class
    public struct CastInfo
    {
        public bool hit;
        public Vector3 point;
        public float distance;
        public float angle;

        public CastInfo(bool _hit, Vector3 _point, float _distance, float _angle)
        {
            hit = _hit;
            point = _point;
            distance = _distance;
            angle = _angle;
        }
    }

    // this method respresents the "arms" of the field of view
    CastInfo Cast(float globalAngle)
    {
        Vector3 dir = DirectionFromAngle(globalAngle, true);

        // A ray stops at the first obstacle, otherwise it reaches the full radius.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, radius, obstacleLayerMask);
        if (hit)
        {
            return new CastInfo(true, hit.point, hit.distance, globalAngle);
        }
        else
        {
            Vector3 endpoint = transform.position + dir * radius;
            return new CastInfo(false, endpoint, radius, globalAngle);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        soundPlayer = GameObject.Find("SoundPlayer")?.GetComponent<SoundPlayer>();
        musicPlayer = GameObject.Find("MusicPlayer")?.GetComponent<MusicPlayer>();
        viewMesh = new Mesh();
        viewMesh.name = "View Mesh";
        viewMeshFilter.mesh = viewMesh;
        // The coroutine is started by name, so FindTargetsWithDelay must keep that name; checking
        // every 0.2 s avoids a physics query each frame.
        StartCoroutine("FindTargetsWithDelay", 0.2f);
        gameOver = false;
    }

    IEnumerator FindTargetsWithDelay(float delay)
    {
        while (true)
        {
            yield return new WaitForSeconds(delay);
            FindTargets();
        }
    }

    // A method for finding the target within the Field of View
    void FindTargets()
    {
        visibleTargets.Clear();

        Collider2D[] targetsInViewRadius = Physics2D.OverlapCircleAll(transform.position, radius, targetLayerMask);
        for (int i = 0; i < targetsInViewRadius.Length; i++)
        {
            Transform target = targetsInViewRadius[i].transform;
            // transform.up is the cone's centre line, and a target counts if it lies within half
            // the angle on either side.
            Vector3 dirToTarget = (target.position - transform.position).normalized;

            // if the angle to the target is inside the field of view's angle
            if (Vector3.Angle(transform.up, dirToTarget) < angle / 2)
            {
                float dstToTarget = Vector2.Distance(transform.position, target.position);

                // A target counts only if no obstacle-layer collider lies between it and the
                // watcher.
                if (!Physics2D.Raycast(transform.position, dirToTarget, dstToTarget, obstacleLayerMask))
                {
                    visibleTargets.Add(target);

                    // Game Over condition
                    if (target.name == "Player" && !gameOver)
                    {
                        // Runs on every check for as long as the player stays visible, until the
                        // scene changes.
                        GameObject.Find("Space")?.GetComponent<SceneLoader>()?.LoadGameOverScene();
                    }
                }
            }
        }
    }

    // A method that allows for a 360 field of view to be created
    public Vector3 DirectionFromAngle(float angleDeg, bool isGlobalAngle = false)
    {
        // 0 degrees points along +y and positive angles turn counterclockwise, matching z
        // rotation; e.g. 90 gives (-1, 0, 0). A local angle is offset by the object's own z
        // rotation.
        if (!isGlobalAngle)
        {
            angleDeg += transform.eulerAngles.z;
        }
        return new Vector3(-Mathf.Sin(angleDeg * Mathf.Deg2Rad), Mathf.Cos(angleDeg * Mathf.Deg2Rad), 0);
    }
}
