/*
 * Spawns maxInstances copies of one eye prefab around that prefab's position. Each press of Escape
 * switches to the next type, destroys the previous batch and spawns a new one.
 */
using UnityEngine;

public class EyesTest : MonoBehaviour {

    public GameObject[] m_eyesTypes;

    private GameObject[] m_currentInstances;

    private int m_currentEyeType;

    public int maxInstances = 50;

	void Start () {

        m_currentEyeType = 0;

        CreateEyes();
	}

    void CreateEyes()
    {
        if (m_currentEyeType < m_eyesTypes.Length)
        {
            if (m_currentInstances != null)
            {
                // The array was allocated with maxInstances slots, so every earlier clone is
                // destroyed before reuse.
                for (int i = 0; i < maxInstances; i++)
                {
                    Destroy(m_currentInstances[i]);
                    m_currentInstances[i] = null;
                }
            }
            else
            {
                m_currentInstances = new GameObject[maxInstances];
            }

            // The template is activated so that its clones come out active. It is then hidden
            // again, so only the clones stay visible.
            m_eyesTypes[m_currentEyeType].SetActive(true);
            Transform baseTransform = m_eyesTypes[m_currentEyeType].transform;
            Vector3 center = baseTransform.position;
            Quaternion rot = baseTransform.rotation;

            for (int i = 0; i < maxInstances; i++)
            {
                // Each copy is offset by up to 3 units vertically and 4 horizontally along the
                // world axes, keeping the template's rotation.
                m_currentInstances[i] = Instantiate(m_eyesTypes[m_currentEyeType], center + UnityEngine.Random.Range(-3.0f, 3.0f) * Vector3.up + UnityEngine.Random.Range(-4.0f, 4.0f) * Vector3.right, rot);
            }
            m_eyesTypes[m_currentEyeType].SetActive(false);
        }
    }

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Wraps back to the first type: with 3 types, index 2 becomes 0.
            m_currentEyeType = ++m_currentEyeType % m_eyesTypes.Length;
            CreateEyes();
        }
	}
}
