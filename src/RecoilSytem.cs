/*
 * Picks a recoil kick for each shot and publishes it through the RecoilSet event. Hipfire and
 * aim-down-sights each have their own ranges, and the OnADSEnabled and OnADSDisabled events choose
 * between them.
 */
using UnityEngine;

public class RecoilSytem : MonoBehaviour
{
    bool _isAiming;

    [Header("Hipfire Recoil")]
    [SerializeField] float _hRecoilX;
    [SerializeField] float _hRecoilY;
    [SerializeField] float _hRecoilZ;

    [Header("Aimfire Recoil")]
    [SerializeField] float _aRecoilX;
    [SerializeField] float _aRecoilY;
    [SerializeField] float _aRecoilZ;

    [Header("Velocidad del recoil y vuelta del recoil")]
    [SerializeField] float _snappiness;
    [SerializeField] float _returnSpeed;
    // Start is called before the first frame update
    void Start()
    {
        EventManager.Subscribe("OnADSEnabled", ADSEnable);
        EventManager.Subscribe("OnADSDisabled", ADSDisable);
    }

    public void RecoilFire()
    {
        if (!_isAiming)//Jalar el recoil de la pistola
        {
            // X is fixed, while Y and Z are random within plus or minus their setting: with
            // _hRecoilY at 2, the Y kick falls between -2 and 2. Snappiness and return speed are
            // the same in both modes.
            EventManager.Trigger("RecoilSet", new Vector3(_hRecoilX, Random.Range(-_hRecoilY, _hRecoilY), Random.Range(-_hRecoilZ, _hRecoilZ)), _snappiness, _returnSpeed);
        }
        else
        {
            EventManager.Trigger("RecoilSet", new Vector3(_aRecoilX, Random.Range(-_aRecoilY, _aRecoilY), Random.Range(-_aRecoilZ, _aRecoilZ)), _snappiness, _returnSpeed);
        }
    }

    void ADSEnable(params object[] parameters)
    {
        _isAiming = true;
    }

    void ADSDisable(params object[] parameters)
    {
        _isAiming = false;
    }
}
