using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game
{
	//holder для хранения картинок. позволяет переключаться между ними
	public class CImageHolder : MonoBehaviour
	{
		//спрайты. можно добавлять и удалять спрайты скриптом
		public List<Sprite> Sprites = new List<Sprite>();
		SpriteRenderer spriteRenderer;
		Image image;
		public int currentIndex;

		CUniversalObject uni_object;

		//анимация переключения спрайтов запущена если true
		public bool anim_enabled{ get; private set;}

		void OnEnable(){
			anim_enabled = false;
			spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
			image = gameObject.GetComponent<Image> ();
			// Needs a parent transform; if the parent has no CUniversalObject, uni_object stays
			// null and uniObjectUpdate does nothing.
			uni_object = transform.parent.GetComponent<CUniversalObject> ();
		}

		//добавить спрайт
		public void addSprite(Sprite _sprite){
			Sprites.Add (_sprite);
		}
		//удалить несколько спрайтов с конца
		public void removeLastSprites(int _count){
			// A count of zero, or one larger than the list, is ignored rather than trimming what
			// exists.
			if (_count > Sprites.Count || _count == 0) {
				return;
			}
			Sprites.RemoveRange (Sprites.Count - _count, _count);
		}

		//установить спрайт по индексу
		public bool SetSpriteByIndex(int index)
		{
			if (index < 0 || index >= Sprites.Count)
			{
				return false;
			}
			// Asking for the current index returns false without reassigning the sprite. The step
			// loops below rely on false at either end to stop.
			if (index == currentIndex) {
				return false;
			}
			// Uses the SpriteRenderer when present, otherwise the UI Image, so one of the two must
			// be on this object.
			if (spriteRenderer) {
				spriteRenderer.sprite = Sprites [index];
			} else {
				image.sprite = Sprites [index];
			}
			currentIndex = index;
			return true;
		}
		//назначить последний спрайт
		public void setLastSprite(){
			SetSpriteByIndex (Sprites.Count-1);
		}

		//переключиться на следующий спрайт
		bool nextSprite()
		{
			return SetSpriteByIndex(currentIndex + 1);
		}
		//переключиться на предыдущий спрайт
		bool privSprite()
		{
			return SetSpriteByIndex( currentIndex - 1);
		}
		//публичная версия метода nextSprite
		public void NextSprite(){
			nextSprite ();
		}
		//публичная версия метода privSprite
		public void PrivSprite(){
			privSprite ();
		}
		//количество спрайтов
		public int getCount(){
			return Sprites.Count;
		}
		//переключение на рандомный спрайт
		public void RandomSprite()
		{
			// The upper bound is exclusive, so the range is 0..Count-1. Drawing the current index
			// leaves the sprite unchanged.
			int index = Random.Range (0, Sprites.Count);
			SetSpriteByIndex (index);
		}
		//автоматическое переключение между текущим спрайтом и последним спрайтом сквозь time. если time отрицательный - пременяется реверс и переключение будет идти до первого спрайта.
		public void autoUpdate(float time)
		{
			// A positive time restarts from the first sprite. Zero or a negative time runs
			// backward from the current sprite.
			if (time > 0) {
				SetSpriteByIndex(0);
				StartCoroutine(switchImageByTimer(time));
			}else
				StartCoroutine(reverseSwitchImageByTimer(-time));
		}

		//переключение спрайтов на основе объекта uni_object
		public void uniObjectUpdate()
		{
			if (!uni_object) {
				return;
			}
			// Stops any timer animation on this holder first, so two loops never move currentIndex
			// at once.
			StopAllCoroutines ();
			StartCoroutine (switchImageByCurrentWorkTime ());
		}

		//автоматическое переключение спрайтов на основе текущего времени выполнения stage объекта uni_object
		IEnumerator switchImageByCurrentWorkTime()
		{
			if (Sprites.Count > 1 && currentIndex < Sprites.Count) {
				anim_enabled = true;
				Stage stage = uni_object.config.getCurrentStage ();
				int finished_stage_count = uni_object.finished_stage_count;

				while (uni_object.is_working_now) {
					float wait_timer = stage.WorkTime / Sprites.Count;
					// Example: WorkTime 6 with 3 sprites gives 2 s per sprite. At work time 4.5
					// this gives (int)2.25 - 1 = 1, and nextSprite after the wait shows 2. The
					// index is set without changing the sprite.
					currentIndex = (int)(uni_object.current_work_time / wait_timer) - 1;

					float _timer = 0;
					while(_timer < wait_timer && uni_object.is_working_now)
					{
						_timer += Time.deltaTime;
						// Recomputed each frame so a change in the stage's WorkTime takes effect
						// mid-wait.
						wait_timer = stage.WorkTime / Sprites.Count;
						yield return new WaitForEndOfFrame ();
					}
					
					// Ends on the last sprite when there is no next sprite or a stage finished
					// during the wait.
					if( !nextSprite() || finished_stage_count != uni_object.finished_stage_count )
					{
						SetSpriteByIndex(Sprites.Count - 1);
						break;
					}
				}
				anim_enabled = false;
			}
		}
		//автоматическое переключение спрайтов сквозь time
		IEnumerator switchImageByTimer(float time)
		{
			if (Sprites.Count > 1 && currentIndex < Sprites.Count) {
				anim_enabled = true;
				// Example: time 3, 4 sprites, index 0 gives 0.75 s per step, and the last sprite
				// appears at 3 s.
				float wait_timer =  time / (Sprites.Count - currentIndex);
				yield return new WaitForSeconds (wait_timer);
				while (nextSprite ()) {
					yield return new WaitForSeconds (wait_timer);
				}
				anim_enabled = false;
			}
		}
		//автоматическое реверсное переключение спрайтов сквозь time
		IEnumerator reverseSwitchImageByTimer(float time)
		{
			if (Sprites.Count > 1 && currentIndex > 0) {
				anim_enabled = true;
				// The guard above keeps currentIndex above zero, so this never divides by zero.
				float wait_timer =  time / (currentIndex);
				yield return new WaitForSeconds (wait_timer);
				while (privSprite()) {
					yield return new WaitForSeconds (wait_timer);
				}
				anim_enabled = false;
			}
		}

		//переключение спрайтов в процетном соотношении ratio
		public void switchImageByRatio(float ratio)
		{
			// Example: 4 sprites, ratio 0.6 gives 0.6 / 0.25 = 2.4, so index 2. Ratio 1 gives 4,
			// clamped to 3. With no sprites the index is -1 and nothing changes.
			float _ratio = 1f / Sprites.Count;
			SetSpriteByIndex (Mathf.Min((int)(ratio / _ratio), Sprites.Count - 1));
		}
    }
}
