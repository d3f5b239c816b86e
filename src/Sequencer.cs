/*
 * Cycles through an array of fragments. Indices wrap around at both ends. In play mode the chosen
 * fragment prepares first, and outside play mode that step is skipped. SoloCurrent is then
 * scheduled with DoAfterInterval using loadDelay; it solos the fragment and raises onLoadFragment.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class Sequencer : MonoBehaviour
{
	public float loadDelay = 3;
	public int currentIndex = 0;
	public Fragment[] fragments;
	public UnityEvent onLoadFragment;
	

	void Start()
	{
		Goto(currentIndex);
	}

	void Update()
	{
	}

	[Button]
	public void Next()
	{
		Goto(( currentIndex + 1 ) % fragments.Length);
	}

	[Button]
	public void Previous()
	{
		// Adding the length keeps the index non-negative: with three fragments, 0 becomes 2.
		Goto(( currentIndex - 1 + fragments.Length ) % fragments.Length);
	}

	public void Goto(int i)
	{
		if (!Application.isPlaying) {
			OnPrepared(i);     
		} else {
			fragments[i].Prepare( ()=>OnPrepared(i) );
		}
		
	}

	public void RestartGame()
	{
		SceneManager.LoadScene("_Main");
	}


	void OnPrepared(int i)
	{
		currentIndex = i;
		this.DoAfterInterval(loadDelay, SoloCurrent);
	}

	void SoloCurrent()
	{
		fragments[currentIndex].Solo();
		onLoadFragment.Invoke();
	}
}
