/*
 * Animates one pooled score number: it rises and fades every frame, Show resets it and enables it
 * for half a second, and hiding only disables the Text, which hands it back to PointsPool.
 */
using Assets.Scripts.Store;
using UnityEngine;
using UnityEngine.UI;

public class PointsScript : MonoBehaviour
{
	private Text textComponent;

	private float maxYPosition;

    private float delaySec = 0.5f;

	private void Awake()
	{
		if (MiceInvasionStore.Instance.HideAdvert()) {
			// Higher ceiling when the remove-advertising product is owned; Show hides numbers
			// placed above it.
			maxYPosition = 722f;
		} else {
			maxYPosition = 600f;
		}

		textComponent = GetComponent<Text>();
	}

	// Update is called once per frame
	private void Update()
	{
		if (gameObject.activeSelf)
		{
			gameObject.transform.position = new Vector3(gameObject.transform.position.x,
				gameObject.transform.position.y + (2 * Time.deltaTime), gameObject.transform.position.z);
            // Fading continues while hidden, so Show must reset alpha; after the 0.5 s display
            // alpha has dropped by 1.5 × 0.5 = 0.75.
            textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, textComponent.color.a - (1.5f * Time.deltaTime));
		}
	}

	public void Show(int points)
	{
		if (transform.localPosition.y > maxYPosition)
		{
			Destroy();
			return;
		}
        textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 1f);
        textComponent.text = "+" + points.ToString();

        textComponent.enabled = true;
        // Called by name, so renaming Destroy breaks the hide.
        Invoke("Destroy", delaySec);
	}

	private void Destroy()
	{
		textComponent.enabled = false;
	}
}
