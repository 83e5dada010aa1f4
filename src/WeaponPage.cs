/*
 * Drives the weapon screen: it shows the selected weapon, keeps one ready projectile and fires it
 * at the bear when a click lands there. UpdateCurrentWeapon runs from Start, from OnEnable and
 * after a purchase; it picks the prefab and icon and spawns a projectile. A hit in Update launches
 * the projectile and clears the reference, so a new one has to be created, for example through
 * CreateNewProjectileDelay.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class WeaponPage : MonoBehaviour
{
    public WeaponItem[] weaponsItems;

    public GameObject projectilePrefab;
    public BoxCollider bearCollider;
    Projectile currentProjectile;

    public Image currentWeaponIcon;

    public Transform camera3Dpivot;

    public AudioClip[] longClips;
    public AudioClip[] shortClips;
    public int longFreq;
    public int shortFreq;
    public int nothingFreq;

    public AudioClip[] openClips;

    string randomString;

    float timer;

	void Start ()
	{
        // SaySomeShit draws one character uniformly from this string, so its mix of l, s and n
        // letters sets how often a long clip, a short clip or nothing plays.
        randomString = Helper.GetRandomString(new[] { "l", "s", "n" }, new[] { longFreq, shortFreq, nothingFreq });

        UpdateCurrentWeapon();

	    // Only the template is hidden; CreateNewProjectile activates each clone itself.
	    projectilePrefab.SetActive(false);
	}

    void OnEnable()
    {
        timer = 0;

        UpdateCurrentWeapon();
    }
	
    public void CreateNewProjectileDelay()
    {
        // Invoke calls the method by name, so renaming CreateNewProjectile silently breaks this
        // delay.
        Invoke("CreateNewProjectile", 0.3f);
    }

    public void CreateNewProjectile()
    {
        // The null check keeps at most one waiting projectile, even on first activation, when both
        // OnEnable and Start run UpdateCurrentWeapon.
        if(currentProjectile == null)
        {
            currentProjectile = Instantiate(projectilePrefab).GetComponent<Projectile>();
            currentProjectile.gameObject.SetActive(true);
            currentProjectile.transform.parent = transform;
            currentProjectile.transform.position = projectilePrefab.transform.position;
        }
    }

    public void SaySomeShit()
    {
        var c = randomString[Random.Range(0, randomString.Length)];

        if (c == 'l')
        {
            EmotionController.Instance.Say(longClips[Random.Range(0, longClips.Length)]);
        }
        else if (c == 's')
        {
            EmotionController.Instance.Say(shortClips[Random.Range(0, shortClips.Length)], true);
        }
    }

	void Update ()
	{
        timer += Time.deltaTime / 5f;

        // timer grows by a fifth of a second each second, so one full sway of ±20 degrees takes
        // about 31 seconds (2π × 5).
        camera3Dpivot.transform.eulerAngles = new Vector3(0, Mathf.Sin(timer) * 20, 0);

	    if (Input.GetMouseButtonDown(0) && currentProjectile != null)
	    {
	        RaycastHit hit;
	        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

	        // Only hits on objects tagged bearCollider fire; a click anywhere else leaves the
	        // projectile waiting.
	        if(Physics.Raycast(ray, out hit) && hit.collider != null && hit.collider.tag == "bearCollider")
	        {
                currentProjectile.Shot(hit.point, bearCollider.gameObject);
	            currentProjectile = null;
	        }
	    }
	}

    public void UpdateCurrentWeapon()
    {
        EmotionController.Instance.Say(openClips[Random.Range(0, openClips.Length)]);

        if(SaveManager.SelectedWeapon == string.Empty)
        {
            weaponsItems[0].pageObject.SetActive(true);
            projectilePrefab = weaponsItems[0].projectilePrefab;
            currentWeaponIcon.sprite = weaponsItems[0].icon;
        }
        else
        {
            for (int i = 0; i < weaponsItems.Length; i++)
            {
                var active = weaponsItems[i].Name == SaveManager.SelectedWeapon;
                weaponsItems[i].pageObject.SetActive(active);
                // If no item matches the saved name, the prefab and icon keep their previous
                // values.
                projectilePrefab = active ? weaponsItems[i].projectilePrefab : projectilePrefab;
                currentWeaponIcon.sprite = active ? weaponsItems[i].icon : currentWeaponIcon.sprite;

                if (currentProjectile != null)
                {
                    // Removing the old projectile here lets CreateNewProjectile below spawn one
                    // from the newly chosen prefab; the empty-name branch keeps any existing
                    // projectile.
                    Destroy(currentProjectile.gameObject);
                    currentProjectile = null;
                }
            }
        }

        CreateNewProjectile();
    }

    public void _OpenWeaponShop_()
    {
        Windows.GetWindow<WindowWeapon>().Open();
    }
}
