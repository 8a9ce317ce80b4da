/*
 * Moves a marker between neighbouring regions of the planet. Each frame it eases toward the
 * current region's center, raycasts the mouse onto the planet, and outlines the hovered region if
 * it borders the current one. A left click then runs one relation step over all regions and moves
 * there. Public methods add or remove entities in the current region.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public LineRenderer triangleLineRenderer;

    private Region region;
    private Region selectedRegion;

    private float smoothTime = 0.3f;
    private Vector3 velocity = Vector3.zero;
    private Vector3 nextPosition;

    void Start()
    {
        // Begins on region 0, so the planet must already have built its regions in Awake.
        region = Planet.Instance.Regions[0];
        nextPosition = region.GetCenterPosition();
    }

    void Update()
    {
        CheckAdjancentRegions();

        if (selectedRegion != null && Input.GetMouseButtonDown(0))
        {
            JumpToRegion();
        }
    }

    private void CheckAdjancentRegions()
    {
        transform.position = Vector3.SmoothDamp(transform.position, nextPosition, ref velocity, smoothTime);

        bool regionFound = false;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit raycastHit) &&
            raycastHit.transform.gameObject == Planet.Instance.gameObject)
        {
            Region raycastedRegion = Planet.Instance.Regions[raycastHit.triangleIndex];

            if (Input.GetKeyDown(KeyCode.E))
                raycastedRegion.PrintEntity();

            // Only direct neighbours can be selected. Hovering elsewhere or off the planet clears
            // the selection below.
            if (region.GetAdjacentRegions().Contains(raycastedRegion))
            {
                regionFound = true;
                selectedRegion = raycastedRegion;
                triangleLineRenderer.enabled = true;
                selectedRegion.DrawTriangle(triangleLineRenderer);
            }
        }

        if (!regionFound)
            UnselectRegion();
    }

    private void JumpToRegion()
    {
        Planet.Instance.CalculateRegions();
        nextPosition = selectedRegion.GetCenterPosition();
        transform.rotation = selectedRegion.NormalRotation;
        region = selectedRegion;
        UnselectRegion();
    }

    private void UnselectRegion()
    {
        selectedRegion = null;
        triangleLineRenderer.enabled = false;
    }

    /// <summary>
    /// The int maps onto EntityType by declaration order, so 2 is plant.
    /// </summary>
    public void GiveEntity(int entityType)
    {
        region.Spawn((EntityType)entityType, 1);
    }

    public void TakeEntity(int entityType)
    {
        region.Spawn((EntityType)entityType, -1);
    }
}
