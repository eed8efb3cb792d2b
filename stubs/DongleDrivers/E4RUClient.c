/* Stand-in for the E4RU package client (E4RUClient.dll): no key is attached, so every call answers
   E4RU_DEVICE_NOT_FOUND. */
typedef unsigned int uint;

#define E4RU_DEVICE_NOT_FOUND 0xE0002004u

uint e4ru_GetPkgModuleInfo(void *pkg, uint pkgLen, void *moduleInfo, uint moduleLen) { return E4RU_DEVICE_NOT_FOUND; }
uint e4ru_GetPkgInfo(void *pkg, uint pkgLen, void *info, int *modCount) { return E4RU_DEVICE_NOT_FOUND; }
uint e4ru_GetDeviceInfo(void *ctx, void *userPin, const char *dir, void *sysInfo, uint *moduleCount) { return E4RU_DEVICE_NOT_FOUND; }
uint e4ru_GetDeviceModuleInfo(void *ctx, void *userPin, const char *dir, void *modInfo, uint modInfoLen) { return E4RU_DEVICE_NOT_FOUND; }
