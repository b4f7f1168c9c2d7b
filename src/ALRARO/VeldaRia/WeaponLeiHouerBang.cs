/*
 * Points the weapon by setting its world rotation to the angle of a direction, and remembers that
 * direction. Awake derives the starting direction from the current z rotation, so a weapon placed
 * at 90° starts aiming at (0, 1). Flip mirrors only the Model child on x.
 */
using UnityEngine;
using DG.Tweening;

namespace ALRARO.VeldaRia
{
    public class WeaponLeiHouerBang : MonoBehaviour
    {

        [SerializeField] private Transform Model;
        
        /// <summary> 当前瞄准的角度方向（不是位置） </summary>
        public Vector2 CurrentAimDirection { get; set; }
        
        private readonly Vector3 _scaleVector = new Vector3(-1, 1, 1);


        private void Awake()
        {
            float currentAngles = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
            CurrentAimDirection = new Vector2(Mathf.Cos(currentAngles), Mathf.Sin(currentAngles));
        }

        /// <summary>
        /// 根据某个方向 朝该方向进行倾斜
        /// </summary>
        /// <param name="direction">要倾斜的方向单位向量</param>
        public void AimAtDirection(Vector2 direction)
        {
            // Atan2 of (1, 1) gives 45°. A zero vector gives 0°, aiming along +x.
            Quaternion newRotation = Quaternion.Euler(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg * Vector3.forward);

            RotateWeapon(newRotation);
    
            //  记录当前瞄准方向
            CurrentAimDirection = direction;
        }
    
        private void RotateWeapon(Quaternion newRotation)
        {
            transform.rotation = newRotation;
        }

        public void Flip()
        {
            // Multiplying by (-1, 1, 1) toggles the mirror, so two calls restore the original
            // scale.
            Model.localScale = Vector3.Scale(Model.localScale, _scaleVector);
        }
    }
}
