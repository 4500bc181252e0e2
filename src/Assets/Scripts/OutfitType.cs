/// <summary>
/// 곰 의상. Invaild 는 기본 곰, k 번째 곰은 미션 레벨 5k 에 열린다 (Gorila 는 구매, Lion 은 공유 보상)
/// 이름은 PlayerPrefs 키로 쓰인다
/// </summary>
public enum OutfitType
{
    Invaild,
    Panda,
    Polar,
    Pirate,
    Ninja,
    Santa,
    GuitarMan,
    Gorila,
    Lion,
}
