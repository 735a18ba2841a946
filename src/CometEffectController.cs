/*
 * Flashes one comet effect per row at random marker transforms. The first row shows every 3 s and
 * the second every 4 s, each on its own endless timer coroutine with its own reused instance of
 * the prefab. Show picks a marker different from the row's previous one, moves that row's instance
 * there and shows it for 2 s. The effect time is shorter than both intervals, so an instance is
 * always hidden before its row shows it again.
 */
using System.Collections;
using UnityEngine;

public class CometEffectController : MonoBehaviour {

	public const float TimerFirstRow = 3;
	public const float TimerSecondsRow = 4;
	public const float EffectTime = 2;

	[SerializeField] private GameObject _prefabGameObject;
	private GameObject effectGameObject1, effectGameObject2;
    [SerializeField] private Transform[] _positions, _positions2;

    private int _lastPositionFirstRow = -1, _lastPositionSecondRow = -1;
	void Awake ()
	{
		effectGameObject1 = Instantiate(_prefabGameObject);
		effectGameObject1.transform.SetParent(transform);
		effectGameObject1.SetActive(false);
		StartCoroutine(Timer(true));

		effectGameObject2 = Instantiate(_prefabGameObject);
		effectGameObject2.transform.SetParent(transform);
		effectGameObject2.SetActive(false);
		StartCoroutine(Timer(false));
	}

	IEnumerator Timer (bool firstRow)
	{
		while (true)
		{
			yield return new WaitForSeconds(firstRow ? TimerFirstRow : TimerSecondsRow);
			StartCoroutine(Show(firstRow));
		}
	}

	IEnumerator Show (bool firstRow)
	{
        var positions = firstRow ? _positions : _positions2;
        int randomPos;
        // The draw repeats until it differs from the row's last marker. With a single marker the
        // repeat is accepted, so the loop cannot spin forever.
        do
        {
            randomPos = UnityEngine.Random.Range(0, positions.Length);
        } while (positions.Length > 1 && randomPos == (firstRow ? _lastPositionFirstRow : _lastPositionSecondRow));
        
        if (firstRow)
        {
            _lastPositionFirstRow = randomPos;
        }
        else
        {
            _lastPositionSecondRow = randomPos;
        }
        
        GameObject effect;
        int random;
        if (firstRow)
        {
	        effect = effectGameObject1;
	        random = _lastPositionFirstRow;
        }
        else
        {
	        effect = effectGameObject2;
	        random = _lastPositionSecondRow;
        }

        effect.transform.position = positions[random].position;
        effect.SetActive(true);
	    yield return new WaitForSeconds(EffectTime);
	    effect.SetActive(false);
    }
}
