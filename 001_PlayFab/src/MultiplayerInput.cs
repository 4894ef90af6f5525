using UnityEngine;

public class MultiplayerInput : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        // Start runs once per component, so this adds one PhotonView.
        gameObject.AddComponent<PhotonView>();
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
