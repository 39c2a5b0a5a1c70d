/*
 * Syncs a Rigidbody2D's linear and angular velocity through the PhotonView's serialization. The
 * writing peer sends its values each tick, and receiving peers overwrite their own body with them.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[AddComponentMenu("Photon Networking/Photon Rigidbody 2D View")]
[RequireComponent(typeof(PhotonView))]
public class PhotonRigidbody2DView : MonoBehaviour
{
	private Rigidbody2D m_Body;

	[SerializeField]
	private bool m_SynchronizeVelocity = true;

	[SerializeField]
	private bool m_SynchronizeAngularVelocity = true;

	private void Awake()
	{
		m_Body = GetComponent<Rigidbody2D>();


	}

	/// <summary>
	/// Values are read back by position, not by name, so both flags must match on every peer for
	/// each read to get the matching value.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			if (m_SynchronizeVelocity)
			{
				stream.SendNext(m_Body.velocity);
			}

			if (m_SynchronizeAngularVelocity)
			{
				stream.SendNext(m_Body.angularVelocity);
			}
		}
		else
		{
			if (m_SynchronizeVelocity)
			{
				m_Body.velocity = (Vector2)stream.ReceiveNext();
			}

			if (m_SynchronizeAngularVelocity)
			{
				m_Body.angularVelocity = (float)stream.ReceiveNext();
			}
		}
	}
}
