/*
 * One background layer of the environment: copies of its pieces are laid end to end along x,
 * from the left boundary onward, and the whole layer is shifted by the camera's x times
 * ParalaxFactor (0 stays with the world, 1 moves with the camera).
 */
using UnityEngine;

public class ScrollingController : MonoBehaviour
{
	public GameObject[] Pieces;
	public float ParalaxFactor;

	// each laid piece with its x before the parallax shift
	cVector<Pair<GameObject, float>> m_pieces = new cVector<Pair<GameObject, float>>();
	float m_end;
	float m_offset;
	int m_next_piece;

	public void StartGame(float left, Vector3 camera_target)
	{
		for(int i = 0; i < m_pieces.size; ++i)
		{
			StateController.Purge(m_pieces.at(i).first);
		}
		m_pieces.clear();
		m_next_piece = 0;
		m_end = left;
		ParalaxScrolling(camera_target.x);
	}

	/// <summary>
	/// Removes the pieces wholly left of left, lays pieces until they pass right, and returns the
	/// x where the laid pieces end.
	/// </summary>
	public float FillSpace(float left, float right)
	{
		while(m_pieces.size > 0 && m_pieces.at(0).second + PieceWidth(m_pieces.at(0).first) * 0.5f + m_offset < left)
		{
			StateController.Purge(m_pieces.remove(0).first);
		}

		while(Pieces.Length > 0 && m_end + m_offset <= right)
		{
			GameObject prefab = Pieces[m_next_piece];
			m_next_piece = (m_next_piece + 1) % Pieces.Length;

			float width = PieceWidth(prefab);
			float x = m_end + width * 0.5f;
			Vector3 position = prefab.transform.position;
			position.x = x + m_offset;
			GameObject piece = StateController.CreateNoOffset(prefab, position, prefab.transform.rotation) as GameObject;
			m_pieces.push_back(new Pair<GameObject, float>(piece, x));
			m_end += width;
		}

		return m_end + m_offset;
	}

	public void ParalaxScrolling(float camera_x)
	{
		m_offset = camera_x * ParalaxFactor;
		for(int i = 0; i < m_pieces.size; ++i)
		{
			Transform t = m_pieces.at(i).first.transform;
			Vector3 position = t.position;
			position.x = m_pieces.at(i).second + m_offset;
			t.position = position;
		}
	}

	float PieceWidth(GameObject piece)
	{
		Renderer r = piece.renderer;
		return r != null ? r.bounds.size.x : piece.transform.localScale.x;
	}
}
